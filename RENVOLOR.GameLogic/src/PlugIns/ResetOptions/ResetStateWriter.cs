/*
 * Builds the JSON texts about resets: a per-character state and a public document with rankings
 * and configured limits. State reads the character's record, a reset plan and a relife plan from
 * the engine at one instant, Plan flattens each plan, and WriteState wraps the result with an
 * optional event. All output shares one set of serializer options, so a section set to null, such
 * as a disabled relife plan, is absent from the JSON.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

public static class ResetStateWriter
{
    /// <summary>
    /// camelCase names, enums written as their names, and null properties omitted rather than
    /// written as null.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() },
    };

    /// <summary>
    /// itemName turns an item group and number into a display name and is passed on to Plan; the
    /// reset plan is computed for the game source.
    /// </summary>
    public static object State(ResetEngine engine, ResetSubject subject, DateTime nowUtc, Func<short, short, string> itemName)
    {
        var record = engine.RecordOf(subject.CharacterId, nowUtc);
        var plan = engine.PlanReset(subject, nowUtc, ResetSource.Game);
        var relife = engine.PlanRelife(subject, nowUtc);
        var c = engine.Configuration;
        // monthPoints reads the whole current-month ranking (size int.MaxValue) and takes this
        // character's Value, or 0 when unranked; blocked becomes null when empty and relifePlan
        // null when relife is off, so both drop out.
        return new
        {
            characterName = subject.Name,
            level = subject.Level,
            resets = subject.Resets,
            relifes = record.Relifes,
            vip = engine.IsVip(subject.VipLevel),
            dailyResets = record.DayResets,
            dailyLimit = plan.DailyLimit,
            dailyRelifes = record.DayRelifes,
            dailyLimitRelifes = relife.DailyLimit,
            monthPoints = engine.MonthlyRanking(engine.Clock.MonthKey(nowUtc), int.MaxValue).FirstOrDefault(e => e.CharacterId == subject.CharacterId)?.Value ?? 0,
            delegated = new
            {
                enabled = c.Delegated.Enabled,
                on = record.Delegated,
                today = record.DayDelegated,
                dailyLimit = c.Delegated.DailyLimit,
                blocked = record.DelegatedBlocked.Length > 0 ? record.DelegatedBlocked : null,
            },
            plan = Plan(plan, itemName),
            relifePlan = c.Relife.Enabled ? Plan(relife, itemName) : null,
        };
    }

    /// <summary>
    /// The event object exists only when eventType is given, otherwise it is null and omitted;
    /// result goes through ToString, so it carries the enum's name.
    /// </summary>
    public static string WriteState(ResetEngine engine, ResetSubject subject, DateTime nowUtc, Func<short, short, string> itemName, string? eventType, ResetResult? result = null, int count = 0)
        => JsonSerializer.Serialize(new
        {
            version = 1,
            ok = true,
            state = State(engine, subject, nowUtc, itemName),
            @event = eventType == null ? null : new { type = eventType, result = result?.ToString(), count },
        }, Options);

    /// <summary>
    /// Needs no character: entries pass through Entry, which leaves out character ids, and tiers
    /// report only how many items they require.
    /// </summary>
    public static string WritePublic(ResetEngine engine, DateTime nowUtc)
    {
        // RankingSize is clamped to 5..500: 0 gives 5, 1000 gives 500, 50 stays 50.
        var size = Math.Clamp(engine.Configuration.RankingSize, 5, 500);
        var current = engine.Clock.MonthKey(nowUtc);
        var day = engine.Clock.Day(nowUtc);
        // Steps back one month from the first of the current month, so a day in January gives
        // December of the year before, formatted as yyyy-MM with invariant culture.
        var previous = new DateOnly(day.Year, day.Month, 1).AddMonths(-1).ToString("yyyy-MM", System.Globalization.CultureInfo.InvariantCulture);
        var c = engine.Configuration;
        return JsonSerializer.Serialize(new
        {
            ok = true,
            month = current,
            previousMonth = previous,
            ranking = engine.MonthlyRanking(current, size).Select(Entry),
            previousRanking = engine.MonthlyRanking(previous, size).Select(Entry),
            relifeRanking = engine.RelifeRanking(size).Select(Entry),
            limits = new
            {
                maximumResets = c.MaximumResets,
                tiers = c.Tiers.Select(t => new
                {
                    fromResets = t.FromResets, toResets = t.ToResets, requiredLevel = t.RequiredLevel,
                    levelAfterReset = t.LevelAfterReset, zen = t.Zen, zenTimesResetNumber = t.ZenTimesResetNumber,
                    coins = t.Coins, coinType = t.CoinType, points = t.Points, pointsMode = t.PointsMode,
                    clearStats = t.ClearStats, dailyLimit = t.DailyLimit, items = t.Items.Count,
                }),
                vip = c.Vip.Enabled ? new
                {
                    levelReduction = c.Vip.LevelReduction, zenDiscountPercent = c.Vip.ZenDiscountPercent,
                    coinsDiscountPercent = c.Vip.CoinsDiscountPercent, extraDailyResets = c.Vip.ExtraDailyResets,
                    extraPointsPercent = c.Vip.ExtraPointsPercent,
                } : null,
                relife = c.Relife.Enabled ? new
                {
                    resetsNeeded = c.Relife.ResetsNeeded, requiredLevel = c.Relife.RequiredLevel, zen = c.Relife.Zen,
                    coins = c.Relife.Coins, coinType = c.Relife.CoinType, keepResetsPercent = c.Relife.KeepResetsPercent,
                    pointsPerRelife = c.Relife.PointsPerRelife, maximumRelifes = c.Relife.MaximumRelifes,
                    dailyLimit = c.Relife.DailyLimit,
                } : null,
                delegated = c.Delegated.Enabled,
            },
        }, Options);
    }

    /// <summary>
    /// Uses the same options, so other payloads follow the same naming and null rules.
    /// </summary>
    public static string Serialize(object value) => JsonSerializer.Serialize(value, Options);

    /// <summary>
    /// resetsNeeded is filled only for relife plans; an item name stays null, and is omitted, when
    /// itemName is null.
    /// </summary>
    public static object Plan(ResetPlan plan, Func<short, short, string> itemName) => new
    {
        result = plan.Result,
        requiredLevel = plan.RequiredLevel,
        levelAfter = plan.LevelAfter,
        resetsAfter = plan.ResetsAfter,
        relifesAfter = plan.RelifesAfter,
        resetsNeeded = plan.IsRelife ? plan.ResetsNeeded : (int?)null,
        zen = plan.Zen,
        coins = plan.Coins.Select(c => new { coinType = c.CoinType, amount = c.Amount }),
        items = plan.Items.Select(i => new { group = i.Group, number = i.Number, minimumLevel = i.MinimumLevel, count = i.Count, name = itemName?.Invoke(i.Group, i.Number) }),
        pointsMode = plan.PointsMode,
        points = plan.Points,
        clearStats = plan.ClearStats,
        vip = plan.Vip,
        maximum = plan.Maximum,
    };

    private static object Entry(ResetRankingEntry entry) => new
    {
        rank = entry.Rank, characterName = entry.Name, characterClass = entry.Class,
        value = entry.Value, resets = entry.Resets, relifes = entry.Relifes,
    };
}
