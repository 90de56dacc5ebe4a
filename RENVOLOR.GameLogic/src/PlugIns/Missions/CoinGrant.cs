using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// One automatic coin award.
///
/// Creators are the game's own systems, never a player's request, which is
/// the whole difference between this and the redeem codes a player types in.
/// They say where the coins come from for their own record-keeping in
/// <see cref="Reason"/>; <see cref="Reference"/> carries the source event id
/// whenever an award follows one.
/// </summary>
public sealed record CoinGrant(
    string LoginName,
    CashShopCoinType CoinType,
    int Amount,
    string Reason,
    string Reference);
