/*
 * Holds one quoted VIP purchase as an immutable value: the login, level, day count, price and coin
 * type, quote time, and both end times.
 */
namespace RENVOLOR.GameLogic.PlugIns.Vip;

using RENVOLOR.DataModel.Configuration;

public sealed record VipPurchasePlan(
    string LoginName,
    int LevelId,
    int Days,
    int Price,
    CashShopCoinType CoinType,
    DateTime QuotedAtUtc,
    DateTime? PreviousUntilUtc,
    DateTime UntilUtc)
{
    /// <summary>
    /// These explicit properties replace the ones the compiler would generate, but they keep get
    /// and init, so with-expressions still work.
    /// </summary>
    public string LoginName { get; init; } = LoginName;
    public int LevelId { get; init; } = LevelId;
    public int Days { get; init; } = Days;
    public int Price { get; init; } = Price;
    public CashShopCoinType CoinType { get; init; } = CoinType;
    public DateTime QuotedAtUtc { get; init; } = QuotedAtUtc;
    public DateTime? PreviousUntilUtc { get; init; } = PreviousUntilUtc;
    public DateTime UntilUtc { get; init; } = UntilUtc;
}
