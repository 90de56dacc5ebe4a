/*
 * Grants at most one VIP daily coin credit per account per local day, stored as a cash-shop coin
 * grant whose reference holds the account and that day. ClaimAsync serializes claims per account.
 * ClaimOwnedAsync then checks for an existing grant by reference, a recent grant made under
 * another time zone and the store projection. After that it reads the active wallet intent and
 * writes the grant in a fresh context. Remember mirrors confirmed claims into VipStateStore, while
 * the database grant stays authoritative.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;
namespace RENVOLOR.GameLogic.PlugIns.Vip;
/// <summary>
/// Stored as JSON in the grant's Reason; SydneyDay is the local date of whichever zone was
/// resolved.
/// </summary>
public sealed record VipDailyReceipt(string Kind, Guid AccountId, string SydneyDay, Guid VipOperationId, string NameEn, string NameVi, string? TimeZoneId = null);
public sealed record VipDailyResult(string Status, int Amount = 0);
public sealed class VipDailyCoins(IPersistenceContextProvider persistence, GameConfiguration gameConfiguration, VipWallet wallet, VipStateStore store, ILogger logger, bool coinRewardsAllowed = true, Func<TimeZoneInfo>? resolveTimeZone = null) {
 /// <summary>
 /// Static, so all instances share one single-slot semaphore per account id.
 /// </summary>
 private static readonly ConcurrentDictionary<Guid,SemaphoreSlim> Gates=new();
 private IPersistenceContextProvider _persistence=persistence; private GameConfiguration _gameConfiguration=gameConfiguration; private VipWallet _wallet=wallet; private VipStateStore _store=store; private ILogger _logger=logger; private bool _coinRewardsAllowed=coinRewardsAllowed;
 private const string ReceiptKind="vip-daily-v1";
 private readonly Func<TimeZoneInfo> _resolveTimeZone=resolveTimeZone??HostSettings.CurrentTimeZone;
 /// <summary>
 /// Matches the stored grant reference; callers must pass the zone used for the day, as
 /// ClaimOwnedAsync does.
 /// </summary>
 public static string ReferenceFor(Guid accountId,DateTime nowUtc,TimeZoneInfo? timeZone=null)=>$"vipdaily:{accountId:N}:{Day(nowUtc,timeZone??HostSettings.CurrentTimeZone())}";
 /// <summary>
 /// Returns null for null text, text over 4096 characters, text not starting with a brace,
 /// malformed JSON or another receipt kind, so callers skip grants this class did not write.
 /// </summary>
 public static VipDailyReceipt? ReadReceipt(string? reason) { if(reason is null||reason.Length>4096||!reason.StartsWith('{'))return null; try { VipDailyReceipt? r=JsonSerializer.Deserialize<VipDailyReceipt>(reason); return r is not null&&r.Kind==ReceiptKind?r:null; } catch(JsonException) { return null; } }
 public async ValueTask<VipDailyResult> ClaimAsync(IPlayerContext ownedContext,Account account,DateTime nowUtc,CancellationToken cancellationToken=default){
  if(!_coinRewardsAllowed) return new("DailyUnavailable"); if(account.GetId()==Guid.Empty)return new("DailyUnavailable"); if(nowUtc.Kind!=DateTimeKind.Utc)return new("DailyUnavailable");
  // The wait sits outside the try, so a cancelled wait never releases a slot it did not take.
  var accountId=account.GetId(); var gate=Gates.GetOrAdd(accountId,_=>new SemaphoreSlim(1,1)); await gate.WaitAsync(cancellationToken).ConfigureAwait(false);
  try { return await ClaimOwnedAsync(ownedContext,account,nowUtc,cancellationToken).ConfigureAwait(false); } finally { gate.Release(); }
 }
 private async ValueTask<VipDailyResult> ClaimOwnedAsync(IPlayerContext ownedContext,Account account,DateTime nowUtc,CancellationToken cancellationToken){
  // The zone is resolved once so that day, reference and receipt agree. Example: 14:00 UTC in a
  // zone ten hours ahead gives the next local day.
  var accountId=account.GetId(); TimeZoneInfo zone=_resolveTimeZone(); var day=Day(nowUtc,zone); var reference=ReferenceFor(accountId,nowUtc,zone);
  using(IPlayerContext check=_persistence.CreateNewPlayerContext(_gameConfiguration)){
   CashShopCoinGrant? existing=await check.GetCashShopCoinGrantByReferenceAsync(reference,cancellationToken).ConfigureAwait(false);
   // A reference hit whose receipt does not match the account or day is reported as Conflict, not
   // as a claim.
   if(existing is not null){ if(!Matches(existing,accountId,day,reference))return new("Conflict"); Remember(account.LoginName,day,nowUtc,zone.Id); return new("AlreadyClaimed",existing.Amount); }
   CashShopCoinGrant? anotherZoneGrant=await FindRecentCrossZoneGrantAsync(check,accountId,nowUtc,zone,cancellationToken).ConfigureAwait(false);
   // A zone change yields a new day reference, so a grant made under another zone within 24 hours
   // still counts as claimed.
   if(anotherZoneGrant is not null){ Remember(account.LoginName,day,anotherZoneGrant.CreatedAt,zone.Id); return new("AlreadyClaimed",anotherZoneGrant.Amount); }
  }
  string login; DateTime recorded; string? savedZone;
  lock(_store.SyncRoot){ login=account.LoginName.Trim().ToUpperInvariant(); if(_store.Data.DailyClaimUtc.TryGetValue(login,out recorded)&&_store.Data.DailyClaimZones.TryGetValue(login,out savedZone)&&!string.Equals(savedZone,zone.Id,StringComparison.Ordinal)&&recorded<=nowUtc&&nowUtc-recorded<TimeSpan.FromHours(24))return new("AlreadyClaimed"); }
  // Needs an active wallet receipt with positive DailyCoins of a defined coin type.
  VipWalletReceipt? rec=await _wallet.ReadActiveAsync(ownedContext,account,nowUtc,cancellationToken).ConfigureAwait(false); if(rec?.Intent is not {DailyCoins:>0} di||!Enum.IsDefined(di.DailyCoinType))return new("DailyUnavailable");
  int bonus=di.DailyCoins; var currency=di.DailyCoinType; long effective=account.GetCashShopCoins(currency);
  // Pending grants are added oldest first and clamped at each step: a balance of 10 with pending
  // -30 then +50 gives 0 then 50, not 30.
  foreach(var pending in(await ownedContext.GetPendingCashShopCoinGrantsAsync(accountId,cancellationToken).ConfigureAwait(false)).Where(value=>value.CoinType==currency).OrderBy(value=>value.CreatedAt))effective=Math.Clamp(effective+pending.Amount,0,int.MaxValue);
  // The check runs in long, so an effective balance of int.MaxValue-5 plus a bonus of 10 returns
  // BalanceFull without overflow. The grant is written only if the login name still resolves to
  // this account. A false save or an exception falls through to the probe, which returns
  // DailyPending unless a matching grant exists.
  if(effective+bonus>int.MaxValue)return new("BalanceFull"); try { using IPlayerContext check=_persistence.CreateNewPlayerContext(_gameConfiguration);if(await check.GetAccountIdByLoginNameAsync(account.LoginName,cancellationToken).ConfigureAwait(false)!=accountId)return new("DailyUnavailable");var g=check.CreateNew<CashShopCoinGrant>();g.AccountId=accountId;g.Reference=reference;g.CoinType=currency;g.Amount=bonus;g.CreatedAt=nowUtc;g.GrantedBy="VIP";g.Reason=JsonSerializer.Serialize(new VipDailyReceipt(ReceiptKind,accountId,day,di.OperationId,di.NameEn,di.NameVi,zone.Id)); if(await check.SaveChangesAsync(cancellationToken).ConfigureAwait(false)){ Remember(account.LoginName,day,nowUtc,zone.Id); return new("DailyApplied",bonus); } } catch(Exception x){ _logger.LogWarning(x,"VIP daily credit {Reference} needs its durable result checked.",reference); }
  using IPlayerContext probe=_persistence.CreateNewPlayerContext(_gameConfiguration); CashShopCoinGrant? write=await probe.GetCashShopCoinGrantByReferenceAsync(reference,cancellationToken).ConfigureAwait(false); if(write is not null&&Matches(write,accountId,day,reference)){ Remember(account.LoginName,day,nowUtc,zone.Id); return new("DailyApplied",write.Amount); } return new("DailyPending");
 }
 /// <summary>
 /// Scans the fetched history for a positive grant carrying this class's receipt for the account,
 /// created within the 24 hours up to nowUtc under a different zone; a receipt with no zone counts
 /// as the host default.
 /// </summary>
 internal static async ValueTask<CashShopCoinGrant?> FindRecentCrossZoneGrantAsync(IPlayerContext context,Guid accountId,DateTime nowUtc,TimeZoneInfo currentZone,CancellationToken cancellationToken){
  var grants=await context.GetCashShopCoinHistoryAsync(accountId,0,20,cancellationToken).ConfigureAwait(false);
  if(grants is null||grants.Count==0)return null;
  foreach(var value in grants){
   if(value.AccountId!=accountId||value.Amount<=0||!Enum.IsDefined(value.CoinType))continue;var receipt=ReadReceipt(value.Reason);
   if(receipt is null||receipt.AccountId!=accountId)continue;var createdAt=DateTime.SpecifyKind(value.CreatedAt,DateTimeKind.Utc);
   if(createdAt<=nowUtc&&nowUtc-createdAt<TimeSpan.FromHours(24)&&!string.Equals(receipt.TimeZoneId??HostSettings.ResolveTimeZone(null).Id,currentZone.Id,StringComparison.Ordinal))return value;
  }return null;
 }
 private static string Day(DateTime nowUtc,TimeZoneInfo zone)=>TimeZoneInfo.ConvertTimeFromUtc(nowUtc,zone).ToString("yyyy-MM-dd",System.Globalization.CultureInfo.InvariantCulture);
 // Other owned grants may coexist on the same day, so match this full immutable receipt identity.
 private static bool Matches(CashShopCoinGrant entry,Guid accountId,string day,string reference){if(entry.AccountId!=accountId||entry.Reference!=reference||entry.Amount<=0||!Enum.IsDefined(entry.CoinType))return false;VipDailyReceipt? r=ReadReceipt(entry.Reason);return r is not null&&r.AccountId==accountId&&r.SydneyDay==day;}
 /// <summary>
 /// Keys are trimmed and upper-cased to match ClaimOwnedAsync's lookup; a failed save is only
 /// logged, so a credited claim still succeeds.
 /// </summary>
 private void Remember(string login,string day,DateTime claimedAtUtc,string timeZoneId){ lock(_store.SyncRoot){string key=login.Trim().ToUpperInvariant();_store.Data.DailyClaims[key]=day;_store.Data.DailyClaimUtc[key]=claimedAtUtc;_store.Data.DailyClaimZones[key]=timeZoneId;try{_store.Save();}catch(Exception x){_logger.LogWarning(x,"VIP daily claim projection needs retry; its database credit remains authoritative.");}}}
}
