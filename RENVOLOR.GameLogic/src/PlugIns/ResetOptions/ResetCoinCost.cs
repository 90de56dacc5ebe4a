using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

/// <summary>One coin stream a reset plan can price in: which pool, and how much.</summary>
public sealed record ResetCoinCost(CashShopCoinType CoinType, int Amount);

/// <summary>
/// Records every coin balance change a reset drives through the cash shop balance receipts.
/// </summary>
public static class ResetCoinHistory
{
    /// <summary>
    /// Each coin cost is written as a negative amount, one receipt per cost, including zero
    /// amounts. Call this only after TryTakeCoins succeeded, or the receipts show a charge that
    /// never happened.
    /// </summary>
    public static void Record(
        IContext context,
        Account account,
        ResetPlan plan,
        CashShopBalanceReason reason)
    {
        // One receipt per coin cost of the plan.
        foreach (var cost in plan.Coins)
            CashShopBalanceReceipt.Record(context, account, cost.CoinType, -cost.Amount, reason);
    }
}
