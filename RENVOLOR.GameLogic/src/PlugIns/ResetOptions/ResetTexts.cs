/*
 * Turns reset plans and outcomes into player messages in English or Vietnamese. CostText builds
 * the price from zen, coins and items through CoinName and ItemText, and ResultText uses it for a
 * ready, done or failure message chosen from the done flag and the plan's Result. AwayText and
 * DelegatedText cover the delegated reset notices.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

/// <summary>
/// The messages of the system, in English or Vietnamese. Kept apart so the engine stays
/// free of text.
/// </summary>
public static class ResetTexts
{
    /// <summary>
    /// WCoinC and WCoinP get their own names; every other coin type is shown as Goblin Points.
    /// </summary>
    public static string CoinName(RENVOLOR.DataModel.Configuration.CashShopCoinType coinType)
        => coinType == DataModel.Configuration.CashShopCoinType.WCoinC
            ? "W Coin (C)"
            : coinType == DataModel.Configuration.CashShopCoinType.WCoinP
                ? "W Coin (P)"
                : "Goblin Points";

    /// <summary>
    /// Zen is listed only above 0, every coin and item entry is listed, and an empty list gives the
    /// free text; invariant N0 grouping turns zen 1500000 plus 30 WCoinC into "1,500,000 zen + 30 W
    /// Coin (C)".
    /// </summary>
    public static string CostText(ResetPlan plan, bool vietnamese, Func<short, short, string>? itemName)
    {
        var parts = new List<string>();
        if (plan.Zen > 0)
        {
            parts.Add(plan.Zen.ToString("N0", CultureInfo.InvariantCulture) + " zen");
        }

        parts.AddRange(plan.Coins.Select(c => c.Amount.ToString("N0", CultureInfo.InvariantCulture) + " " + CoinName(c.CoinType)));
        parts.AddRange(plan.Items.Select(i => $"{ItemText(i, itemName)} x{i.Count}"));
        return parts.Count == 0 ? (vietnamese ? "miễn phí" : "free") : string.Join(" + ", parts);
    }

    /// <summary>
    /// Falls back to group/number when there is no callback or it returns null, and appends the
    /// minimum level when above 0: group 14, number 13, level 7 without a callback gives "14/13
    /// +7".
    /// </summary>
    public static string ItemText(ResetItemCost item, Func<short, short, string>? itemName)
        => (itemName?.Invoke(item.Group, item.Number) ?? $"{item.Group}/{item.Number}")
           + (item.MinimumLevel > 0 ? $" +{item.MinimumLevel}" : string.Empty);

    /// <summary>
    /// With done set, success wording is used whatever Result holds. Otherwise the Ok result
    /// gives the "ready" text, which covers relife plans too, and IsRelife picks the wording.
    /// </summary>
    public static string ResultText(ResetPlan plan, bool vietnamese, Func<short, short, string>? itemName, bool done = false)
    {
        var wallet = CostText(plan, vietnamese, itemName);
        // One daily text, taken from DailyLimit, serves both the reset and the relife daily-limit
        // messages.
        var daily = plan.DailyLimit.ToString(CultureInfo.InvariantCulture);
        if (done || plan.Result == ResetResult.Ok)
        {
            // Used only in the done wording: Total prints the points as a free points figure, Add
            // as a gain, and other modes add nothing.
            var points = plan.PointsMode switch
            {
                ResetPointsMode.Total => vietnamese ? " Điểm tự do: " + plan.Points.ToString("N0", CultureInfo.InvariantCulture) + "." : " Free points: " + plan.Points.ToString("N0", CultureInfo.InvariantCulture) + ".",
                ResetPointsMode.Add => vietnamese ? " +" + plan.Points.ToString("N0", CultureInfo.InvariantCulture) + " điểm." : " +" + plan.Points.ToString("N0", CultureInfo.InvariantCulture) + " points.",
                _ => string.Empty,
            };
            var vip = plan.Vip ? " (VIP)" : string.Empty;
            if (!done)
            {
                // Ready wording names the coming number, RelifesAfter or ResetsAfter, followed by
                // the full cost text.
                return plan.IsRelife
                    ? (vietnamese ? $"Có thể relife {plan.RelifesAfter}{vip}: {wallet}." : $"Relife {plan.RelifesAfter} is ready{vip}: {wallet}.")
                    : (vietnamese ? $"Có thể reset lần {plan.ResetsAfter}{vip}: {wallet}." : $"Reset {plan.ResetsAfter} is ready{vip}: {wallet}.");
            }

            // After a relife, ResetsAfter is printed as the reset count now held, next to the new
            // relife number.
            return plan.IsRelife
                ? (vietnamese ? $"Relife thành công! Relife {plan.RelifesAfter}, reset còn {plan.ResetsAfter}{vip}.{points}" : $"Relife done! Relife {plan.RelifesAfter}, resets now {plan.ResetsAfter}{vip}.{points}")
                : (vietnamese ? $"Reset thành công! Lần reset thứ {plan.ResetsAfter}{vip}.{points}" : $"Reset done! This is reset {plan.ResetsAfter}{vip}.{points}");
        }

        // DailyLimit and RelifeDailyLimit show Today against the daily text, the two maximum
        // results show Maximum, a missing item prints "-" when MissingItem is null, and any result
        // not listed falls back to a plain not-allowed text.
        return plan.Result switch
        {
            ResetResult.Off => vietnamese ? "Hệ thống reset đang tắt." : "Resets are switched off.",
            ResetResult.NoTier => vietnamese ? "Không có mức reset nào cho số lần reset của bạn." : "There is no reset tier for your reset count.",
            ResetResult.MaximumResets => vietnamese ? $"Bạn đã đạt số lần reset tối đa ({plan.Maximum})." : $"You reached the most resets ({plan.Maximum}).",
            ResetResult.LevelTooLow => plan.IsRelife ? (vietnamese ? $"Relife cần cấp {plan.RequiredLevel}." : $"A relife needs level {plan.RequiredLevel}.") : (vietnamese ? $"Reset cần cấp {plan.RequiredLevel}." : $"A reset needs level {plan.RequiredLevel}."),
            ResetResult.DailyLimit => vietnamese ? $"Hôm nay bạn đã reset {plan.Today}/{daily} lần. Hãy quay lại vào ngày mai." : $"You did {plan.Today}/{daily} resets today. Come back tomorrow.",
            ResetResult.DelegatedDailyLimit => vietnamese ? $"Ủy thác reset hôm nay đã đủ {plan.TodayDelegated}/{plan.DelegatedDailyLimit} lần." : $"The delegated resets of today are done ({plan.TodayDelegated}/{plan.DelegatedDailyLimit}).",
            ResetResult.NotEnoughZen => vietnamese ? "Không đủ zen. Cần: " + wallet + "." : "Not enough zen. It costs " + wallet + ".",
            ResetResult.NotEnoughCoins => vietnamese ? "Không đủ coin. Cần: " + wallet + "." : "Not enough coins. It costs " + wallet + ".",
            ResetResult.NotEnoughItems => vietnamese ? "Thiếu vật phẩm: " + (plan.MissingItem is { } i ? $"{ItemText(i, itemName)} x{i.Count}" : "-") + "." : "Items missing: " + (plan.MissingItem is { } j ? $"{ItemText(j, itemName)} x{j.Count}" : "-") + ".",
            ResetResult.RelifeOff => vietnamese ? "Relife đang tắt." : "Relifes are switched off.",
            ResetResult.ResetsTooLow => vietnamese ? $"Relife cần {plan.ResetsNeeded} lần reset." : $"A relife needs {plan.ResetsNeeded} resets.",
            ResetResult.MaximumRelifes => vietnamese ? $"Bạn đã đạt số relife tối đa ({plan.Maximum})." : $"You reached the most relifes ({plan.Maximum}).",
            ResetResult.RelifeDailyLimit => vietnamese ? $"Hôm nay bạn đã relife {plan.Today}/{daily} lần." : $"You did {plan.Today}/{daily} relifes today.",
            ResetResult.Online => vietnamese ? "Hãy thoát game (và tắt ủy thác/offline) trước." : "Leave the game (and stop offline leveling) first.",
            _ => vietnamese ? "Không được phép." : "Not allowed.",
        };
    }

    /// <summary>
    /// count and resets are printed as given, with no checks.
    /// </summary>
    public static string AwayText(int count, int resets, bool vietnamese)
        => vietnamese
            ? $"Ủy thác reset: máy chủ đã reset {count} lần khi bạn treo máy. Số lần reset hiện tại: {resets}."
            : $"Delegated reset: the server did {count} resets while you were offline leveling. Resets now: {resets}.";

    /// <summary>
    /// Off gives a short confirmation; on also explains that the server resets during /offlevel
    /// once the level is reached.
    /// </summary>
    public static string DelegatedText(bool on, bool vietnamese)
        => !on
            ? (vietnamese ? "Đã tắt ủy thác reset." : "Delegated reset is off.")
            : (vietnamese ? "Đã bật ủy thác reset: khi treo máy (/offlevel) máy chủ sẽ tự reset khi đủ cấp." : "Delegated reset is on: while offline leveling (/offlevel), the server resets you when you reach the level.");
}
