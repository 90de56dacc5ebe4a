/*
 * Runs VIP purchase and daily-claim requests for an in-world player inside the player's exclusive
 * persistence section, with one VipWallet and the player's persistence context shared between the
 * steps. Pending coins are applied before a purchase and after a successful daily claim. Player
 * effects refresh only when the wallet has no unconfirmed changes, and VipStateWriter builds the
 * reply.
 */
using System.Text.Json;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.UltimateAutoPlay;
namespace RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>Owned VIP read/purchase/claim actions.</summary>
public sealed class VipGameActions(VipConfiguration configuration,VipStateStore store,TimeProvider? clock=null,VipNotices? notices=null){
 private readonly TimeProvider _clock=clock??TimeProvider.System;
 public ValueTask<string?> HandleAsync(Player player,VipGameRequest request)=>player.RunPersistenceExclusiveAsync(async()=>{
  // Requests from players with no account, no selected character or not yet in the world get null,
  // not a status.
  if(!request.IsValid||player.Account is not{} account||player.SelectedCharacter is null||player.PlayerState.CurrentState!=PlayerState.EnteredWorld)return null;
  var context=player.PersistenceContext;var now=_clock.GetUtcNow().UtcDateTime;var wallet=new VipWallet(configuration,store,player.GameContext.Configuration,player.Logger);string? status=null;VipRuleResult? rule=null;
  if(request.Action=="purchase"){
   // Convert due pending coins before matching the configured balance.
   if(await VipPendingCoins.ApplyAsync(context,account,now,()=>context.SaveChangesAsync()).ConfigureAwait(false)){
    // Runs only once due pending coins were applied; otherwise the status becomes Pending.
    var result=await wallet.PurchaseAsync(context,account,request.OperationId!.Value,request.LevelId,request.Days,now,()=>context.SaveChangesAsync(),request.OfferToken).ConfigureAwait(false);status=result.Status;rule=result.Rule;
   }else status="Pending";
  }
  else if(request.Action=="daily"){
   // Built per request; when coin rewards are disabled, every claim returns DailyUnavailable.
   var daily=new VipDailyCoins(player.GameContext.PersistenceContextProvider,player.GameContext.Configuration,wallet,store,player.Logger,MissionCoinGranter.CoinRewardsAllowed(player.GameContext));
   var result=await daily.ClaimAsync(context,account,now).ConfigureAwait(false);status=result.Status;
   // Applies due pending grants into the balance while still inside the exclusive section.
   if(status is "DailyApplied" or "AlreadyClaimed")await VipPendingCoins.ApplyAsync(context,account,now,()=>context.SaveChangesAsync()).ConfigureAwait(false);
  }
  // Skipped while the wallet has unconfirmed changes, so effects follow only confirmed state.
  if(!VipWallet.HasUnconfirmed(context)){
   player.RefreshAccountAttributeGrants();
   await UltimateAutoPlayPlugIn.SendPolicyAsync(player).ConfigureAwait(false);
   if(notices!=null)await notices.ShowOwnedAsync(player,configuration,store).ConfigureAwait(false);
  }
  return await VipStateWriter.WriteAsync(configuration,store,wallet,context,account,now,request.OperationId,status,rule).ConfigureAwait(false);
 });
}
