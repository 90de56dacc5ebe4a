/*
 * Prices reset and relife upgrades from the configuration and records completed ones in the shared
 * store. PlanReset and PlanRelife read a day-rolled copy of the character's record through
 * RecordOf and compute level, Zen, coin, item and point figures. They then pick the first unmet
 * requirement in a fixed order, with cost checks last, and consume nothing. Record later writes
 * the outcome: it rolls the daily counters, bumps the monthly ledger for resets, prepends a log
 * entry and trims the log. Every public method that touches Store.Data does so inside
 * lock(Store.Lock), and each change to it is followed by Store.Changed().
 */
namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

using Missions;

/// <summary>
/// Prices resets and relifes from the configuration and records completed ones in the store.
/// </summary>
public sealed class ResetEngine
{
    /// <summary>
    /// Count of month keys kept in the ledger; when a new month is added, keys past the 24 newest
    /// in ordinal descending order are removed.
    /// </summary>
    private const int MonthsKept = 24;

    public ResetEngine(ResetOptionsConfiguration configuration, ResetStore store)
    {
        Configuration = configuration;
        Store = store;
        // The clock is built once here, so later edits to TimeZone or DayStartHour on the
        // configuration don't move this engine's day and month boundaries.
        Clock = new MissionClock(configuration.TimeZone, configuration.DayStartHour);
    }

    public ResetOptionsConfiguration Configuration
    {
        get;
    }
    public ResetStore Store
    {
        get;
    }
    public MissionClock Clock
    {
        get;
    }

    /// <summary>
    /// The first tier in list order whose Covers returns true wins, so with overlapping tiers the
    /// earlier one is used; the result is null when none matches.
    /// </summary>
    public ResetTier? TierFor(int resets) => Configuration.Tiers.FirstOrDefault(t => t.Covers(resets));

    /// <summary>VIP = game VIP level ≥ <see cref="ResetVipOptions.MinimumVipLevel"/> (at least 1).</summary>
    public bool IsVip(int vipLevel)
    {
        var vip = Configuration.Vip;
        // Null or disabled VIP options give false; the floor of 1 means a MinimumVipLevel of 0
        // still needs level 1, so vipLevel 0 is never VIP.
        return vip?.Enabled == true && vipLevel >= Math.Max(1, vip.MinimumVipLevel);
    }

    public int Relifes(string characterId)
    {
        lock (Store.Lock)
        {
            // A character with no record counts as zero relifes.
            return Store.Data.Characters.TryGetValue(characterId, out var record) ? record.Relifes : 0;
        }
    }

    /// <summary>Snapshot copy (daily counters already rolled to the current day).</summary>
    public ResetCharacterRecord RecordOf(string characterId, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            // A new object is returned so the caller can read it after the lock is released; an
            // unknown character gets a fresh record with no DayKey set.
            var copy = new ResetCharacterRecord();
            if (Store.Data.Characters.TryGetValue(characterId, out var record))
            {
                copy.Name = record.Name;
                copy.Login = record.Login;
                copy.Class = record.Class;
                copy.Relifes = record.Relifes;
                copy.Resets = record.Resets;
                copy.Delegated = record.Delegated;
                copy.DelegatedUntold = record.DelegatedUntold;
                copy.DelegatedBlocked = record.DelegatedBlocked;
                copy.LastAtUtc = record.LastAtUtc;
                var day = Clock.DayKey(nowUtc);
                copy.DayKey = day;
                // Day counters are copied only when stored on today's key; otherwise the copy
                // keeps a new record's values, so yesterday's counts don't limit today.
                if (record.DayKey == day)
                {
                    copy.DayResets = record.DayResets;
                    copy.DayRelifes = record.DayRelifes;
                    copy.DayDelegated = record.DayDelegated;
                }
            }

            return copy;
        }
    }

    /// <summary>Recorded value only.</summary>
    public bool IsDelegated(string characterId)
    {
        lock (Store.Lock)
        {
            return Store.Data.Characters.TryGetValue(characterId, out var record) && record.Delegated;
        }
    }

    public void SetDelegated(ResetSubject subject, bool on)
    {
        lock (Store.Lock)
        {
            var record = RecordLocked(subject);
            // Unchanged flag returns early, though RecordLocked may already have marked a change
            // by creating the record or refreshing its name.
            if (record.Delegated == on)
            {
                return;
            }

            record.Delegated = on;
            // Toggling either way clears the last refusal reason.
            record.DelegatedBlocked = string.Empty;
            Store.Changed();
        }
    }

    /// <summary>Why a delegated upgrade was last refused for this character; <see cref="ResetResult.Ok"/> clears it.</summary>
    public void SetDelegatedBlocked(ResetSubject subject, ResetResult result)
    {
        lock (Store.Lock)
        {
            var record = RecordLocked(subject);
            // The reason is kept as the enum name; Ok maps to the empty string, so an Ok on an
            // already cleared reason is a no-op.
            var text = result == ResetResult.Ok ? string.Empty : result.ToString();
            if (record.DelegatedBlocked == text)
            {
                return;
            }

            record.DelegatedBlocked = text;
            Store.Changed();
        }
    }

    /// <summary>Delegated upgrades not yet reported to the player; returns the count and clears it.</summary>
    public int TakeDelegatedUntold(string characterId)
    {
        lock (Store.Lock)
        {
            // Returning early on zero avoids a needless Store.Changed.
            if (!Store.Data.Characters.TryGetValue(characterId, out var record) || record.DelegatedUntold == 0)
            {
                return 0;
            }

            var count = record.DelegatedUntold;
            record.DelegatedUntold = 0;
            Store.Changed();
            return count;
        }
    }

    /// <summary>
    /// Price one upgrade. <see cref="ResetResult.Ok"/> = every requirement met (nothing consumed here);
    /// otherwise the first unmet requirement carried in <see cref="ResetPlan.Result"/>.
    /// <para>
    /// <paramref name="catchupDailyCap"/> ≥ 0 lowers the daily limit to that value (or sets it when the
    /// tier has none). Null = the tier's own limit only.
    /// </para>
    /// </summary>
    public ResetPlan PlanReset(ResetSubject subject, DateTime nowUtc, ResetSource source, int? catchupDailyCap = null)
    {
        var settings = Configuration;
        // The copy is taken under the lock, but the lock is not held for the rest of planning, so
        // counts may change before Record runs.
        var progress = RecordOf(subject.CharacterId, nowUtc);
        var vip = IsVip(subject.VipLevel);
        // ResetsAfter comes from the live subject's reset count, while relifes and today's counts
        // come from the stored record.
        var plan = new ResetPlan
        {
            Vip = vip,
            ResetsAfter = subject.Resets + 1,
            RelifesAfter = progress.Relifes,
            Today = progress.DayResets,
            TodayDelegated = progress.DayDelegated,
            DelegatedDailyLimit = settings.Delegated.DailyLimit,
            Maximum = settings.MaximumResets
        };

        // An empty tier list switches resets off, and this is checked before the maximum.
        if (settings.Tiers.Count == 0)
        {
            plan.Result = ResetResult.Off;
            return plan;
        }

        var tier = TierFor(subject.Resets);
        // A MaximumResets of 0 means no cap; e.g. with a cap of 100, a subject at 100 gets
        // MaximumResets even when a tier covers 100.
        if (settings.MaximumResets > 0 && subject.Resets >= settings.MaximumResets)
        {
            plan.Result = ResetResult.MaximumResets;
            return plan;
        }

        if (tier == null)
        {
            plan.Result = ResetResult.NoTier;
            return plan;
        }

        // settings.Vip is read only when vip is true, which IsVip allows only for non-null
        // options; e.g. 350 with a reduction of 50 gives 300, floored at 1.
        plan.RequiredLevel = Math.Max(1, tier.RequiredLevel - (vip ? settings.Vip.LevelReduction : 0));
        plan.LevelAfter = Math.Max(1, tier.LevelAfterReset);
        plan.ClearStats = tier.ClearStats;
        plan.PointsMode = tier.PointsMode;
        // A tier limit of 0 means no daily limit, and the VIP extra is added only to a real limit;
        // e.g. 20 plus 5 gives 25.
        plan.DailyLimit = tier.DailyLimit > 0 ? tier.DailyLimit + (vip ? settings.Vip.ExtraDailyResets : 0) : 0;
        if (catchupDailyCap is >= 0)
        {
            // e.g. a plan limit of 25 with a cap of 3 becomes 3, and an unlimited plan with a cap
            // of 3 becomes 3.
            plan.DailyLimit = plan.DailyLimit > 0 ? Math.Min(plan.DailyLimit, catchupDailyCap.Value) : catchupDailyCap.Value;
        }

        // Computed in long; e.g. Zen 5,000,000 with ZenTimesResetNumber at 10 resets gives
        // ResetsAfter 11 and 55,000,000, and a 10% VIP discount then gives 49,500,000.
        var baseZen = (long)Math.Max(0, tier.Zen) * (tier.ZenTimesResetNumber ? plan.ResetsAfter : 1);
        plan.Zen = vip ? Discount(baseZen, settings.Vip.ZenDiscountPercent) : baseZen;
        var coins = new List<ResetCoinCost>();
        // Discount never exceeds its input, so the cast back to int fits; a zero or negative
        // result is dropped by AddCoins.
        AddCoins(coins, tier.CoinType, vip ? (int)Discount(tier.Coins, settings.Vip.CoinsDiscountPercent) : tier.Coins);
        if (source == ResetSource.Delegated)
        {
            // The delegated surcharge is added after the VIP discount, so it is never discounted,
            // and extra coins of the tier's coin type stack onto the same entry.
            plan.Zen += Math.Max(0, settings.Delegated.ExtraZen);
            AddCoins(coins, settings.Delegated.ExtraCoinType, settings.Delegated.ExtraCoins);
        }

        plan.Coins = coins;
        // Item charges with a Count of zero or less are dropped.
        plan.Items = tier.Items.Where(i => i.Count > 0).ToList();
        plan.Points = PointsAfter(tier, subject, plan, vip);
        // Checks run in order: level, tier daily limit, delegated daily limit, then cost; e.g. a
        // subject both under-level and short of Zen gets LevelTooLow.
        plan.Result = subject.Level < plan.RequiredLevel
            ? ResetResult.LevelTooLow
            : plan.DailyLimit > 0 && plan.Today >= plan.DailyLimit
                ? ResetResult.DailyLimit
                : source == ResetSource.Delegated && plan.DelegatedDailyLimit > 0 && plan.TodayDelegated >= plan.DelegatedDailyLimit
                    ? ResetResult.DelegatedDailyLimit
                    : CostResult(subject, plan);
        return plan;
    }

    /// <summary>Price one relife (keep-progress reset). <see cref="ResetResult.Ok"/> when eligible.</summary>
    public ResetPlan PlanRelife(ResetSubject subject, DateTime nowUtc)
    {
        var options = Configuration.Relife;
        var progress = RecordOf(subject.CharacterId, nowUtc);
        // VIP prices and level reduction apply to a relife only when AppliesToRelife is set.
        var vip = IsVip(subject.VipLevel) && Configuration.Vip.AppliesToRelife;
        // The long product avoids overflow and the division truncates; e.g. 250 resets at 20% keep
        // 50, and 9 resets at 50% keep 4.
        var keptResets = (int)((long)subject.Resets * Math.Clamp(options.KeepResetsPercent, 0, 100) / 100);
        var plan = new ResetPlan
        {
            IsRelife = true,
            Vip = vip,
            ResetsAfter = keptResets,
            RelifesAfter = progress.Relifes + 1,
            Today = progress.DayRelifes,
            DailyLimit = Math.Max(0, options.DailyLimit),
            Maximum = Math.Max(0, options.MaximumRelifes),
            ResetsNeeded = Math.Max(1, options.ResetsNeeded),
            RequiredLevel = Math.Max(1, options.RequiredLevel - (vip ? Configuration.Vip.LevelReduction : 0)),
            LevelAfter = Math.Max(1, options.LevelAfterRelife),
            ClearStats = true,
            PointsMode = ResetPointsMode.Total,
            Zen = vip ? Discount(options.Zen, Configuration.Vip.ZenDiscountPercent) : Math.Max(0, options.Zen),
            Items = options.Items.Where(i => i.Count > 0).ToList()
        };

        AddCoins(plan.Coins, options.CoinType, vip
            ? (int)Discount(options.Coins, Configuration.Vip.CoinsDiscountPercent)
            : options.Coins);
        // Points use IsVip directly rather than the relife-gated flag, so VIP extra points apply
        // even when AppliesToRelife is off.
        plan.Points = TotalPoints(keptResets, plan.RelifesAfter, IsVip(subject.VipLevel));
        // The order is enabled, relife cap on the recorded count, resets needed (at least 1),
        // level, daily limit, then cost.
        plan.Result = !options.Enabled
            ? ResetResult.RelifeOff
            : plan.Maximum > 0 && progress.Relifes >= plan.Maximum
                ? ResetResult.MaximumRelifes
                : subject.Resets < plan.ResetsNeeded
                    ? ResetResult.ResetsTooLow
                    : subject.Level < plan.RequiredLevel
                        ? ResetResult.LevelTooLow
                        : plan.DailyLimit > 0 && plan.Today >= plan.DailyLimit
                            ? ResetResult.RelifeDailyLimit
                            : CostResult(subject, plan);
        return plan;
    }

    /// <summary>Points for a progress (tier points per reset + relife points, VIP % on top).</summary>
    public int TotalPoints(int resets, int relifes, bool vip)
    {
        long points = 0;
        // Each reset index r from 0 to resets-1 adds its own tier's points; e.g. 500 for r 0–49
        // and 600 after gives 60 resets 25,000 + 6,000 = 31,000. The loop stops once int.MaxValue
        // is reached.
        for (var r = 0; r < resets && points < int.MaxValue; r++)
        {
            points += Math.Max(0, TierFor(r)?.Points ?? 0);
        }

        points += (long)Math.Max(0, relifes) * Math.Max(0, Configuration.Relife.PointsPerRelife);
        if (vip)
        {
            // The VIP percent applies to the whole sum, relife points included; e.g. 10% on 31,000
            // gives 34,100.
            points += points * Math.Max(0, Configuration.Vip.ExtraPointsPercent) / 100;
        }

        return (int)Math.Min(points, int.MaxValue);
    }

    /// <summary>Persist one completed upgrade: progress, daily count, monthly ledger, log.</summary>
    public void Record(ResetSubject subject, ResetPlan plan, DateTime nowUtc, ResetSource source)
    {
        lock (Store.Lock)
        {
            var data = Store.Data;
            var record = RecordLocked(subject);
            var day = Clock.DayKey(nowUtc);
            // Counters from an earlier day are zeroed before incrementing, matching how RecordOf
            // hides them.
            if (record.DayKey != day)
            {
                record.DayKey = day;
                record.DayResets = 0;
                record.DayRelifes = 0;
                record.DayDelegated = 0;
            }

            if (plan.IsRelife)
            {
                record.DayRelifes++;
            }
            else
            {
                record.DayResets++;
                // Only resets enter the monthly ledger that MonthlyRanking reads; relifes don't.
                var month = Clock.MonthKey(nowUtc);
                if (!data.Months.TryGetValue(month, out var months))
                {
                    months = new Dictionary<string, int>(StringComparer.Ordinal);
                    data.Months[month] = months;
                    // Pruning runs only when a month key is first created, and it keeps the 24
                    // newest by ordinal string order.
                    foreach (var expired in data.Months.Keys.OrderByDescending(k => k, StringComparer.Ordinal).Skip(MonthsKept).ToList())
                    {
                        data.Months.Remove(expired);
                    }
                }

                months[subject.CharacterId] = months.GetValueOrDefault(subject.CharacterId) + 1;
            }

            if (source == ResetSource.Delegated)
            {
                record.DayDelegated++;
                // The untold counter grows until TakeDelegatedUntold reads and clears it; a
                // success also clears any refusal reason.
                record.DelegatedUntold++;
                record.DelegatedBlocked = string.Empty;
            }

            // Totals are overwritten from the plan rather than incremented, so the record follows
            // what was priced.
            record.Relifes = plan.RelifesAfter;
            record.Resets = plan.ResetsAfter;
            record.LastAtUtc = nowUtc;
            // Newest entries go to index 0, which lets Log and the trimming below treat the list
            // as newest first.
            data.Log.Insert(0, new ResetLogEntry
            {
                AtUtc = nowUtc,
                CharacterId = subject.CharacterId,
                Name = subject.Name,
                Login = subject.Login,
                Kind = plan.IsRelife ? "relife" : "reset",
                Source = source,
                LevelBefore = subject.Level,
                ResetsAfter = plan.ResetsAfter,
                RelifesAfter = plan.RelifesAfter,
                Zen = plan.Zen,
                Coins = plan.Coins.Sum(c => c.Amount),
                CoinsText = string.Join(", ", plan.Coins.Select(c => $"{c.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture)} {c.CoinType}")),
                Vip = plan.Vip
            });
            // At least 10 entries are kept whatever LogKept says; the oldest are cut from the
            // tail.
            var kept = Math.Max(10, Configuration.LogKept);
            if (data.Log.Count > kept)
            {
                data.Log.RemoveRange(kept, data.Log.Count - kept);
            }

            Store.Changed();
        }
    }

    /// <summary>Characters by resets done in one month, most first.</summary>
    public IReadOnlyList<ResetRankingEntry> MonthlyRanking(string monthKey, int size)
    {
        lock (Store.Lock)
        {
            // An unknown month gives an empty ranking.
            if (!Store.Data.Months.TryGetValue(monthKey, out var counts))
            {
                return [];
            }

            var characters = Store.Data.Characters;
            // Ties go to the earlier LastAtUtc, which is the last upgrade of any kind, then name
            // (or ID) ordinal; a missing record sorts last on time. Ranks are 1-based, and size is
            // at least 1.
            return counts.Where(p => p.Value > 0)
                .Select(p => (CharacterId: p.Key, Count: p.Value,
                    Record: characters.GetValueOrDefault(p.Key)))
                .OrderByDescending(p => p.Count)
                .ThenBy(p => p.Record?.LastAtUtc ?? DateTime.MaxValue)
                .ThenBy(p => p.Record?.Name ?? p.CharacterId, StringComparer.Ordinal)
                .Take(Math.Max(1, size))
                .Select((p, index) => new ResetRankingEntry(index + 1, p.CharacterId,
                    p.Record?.Name ?? string.Empty, p.Record?.Class ?? 0, p.Count, p.Record?.Resets ?? 0, p.Record?.Relifes ?? 0))
                .ToList();
        }
    }

    /// <summary>Characters with at least one relife, most relifes first.</summary>
    public IReadOnlyList<ResetRankingEntry> RelifeRanking(int size)
    {
        lock (Store.Lock)
        {
            // Ties go to more resets, then to the earlier LastAtUtc; the relife count also fills
            // the entry's count field.
            return Store.Data.Characters
                .Where(p => p.Value.Relifes > 0)
                .OrderByDescending(p => p.Value.Relifes)
                .ThenByDescending(p => p.Value.Resets)
                .ThenBy(p => p.Value.LastAtUtc ?? DateTime.MaxValue)
                .Take(Math.Max(1, size))
                .Select((p, index) => new ResetRankingEntry(index + 1, p.Key, p.Value.Name, p.Value.Class,
                    p.Value.Relifes, p.Value.Resets, p.Value.Relifes))
                .ToList();
        }
    }

    public IReadOnlyList<ResetLogEntry> Log(int count, string? filter = null, ResetSource? source = null)
    {
        // The filter is trimmed, and an empty one or a null source matches everything; matching is
        // a case-insensitive substring test on Name or Login, newest first.
        var text = filter?.Trim() ?? string.Empty;
        lock (Store.Lock)
        {
            return Store.Data.Log
                .Where(e => source == null || e.Source == source)
                .Where(e => text.Length == 0
                    || e.Name.Contains(text, StringComparison.OrdinalIgnoreCase)
                    || e.Login.Contains(text, StringComparison.OrdinalIgnoreCase))
                .Take(Math.Max(1, count))
                .ToList();
        }
    }

    /// <summary>
    /// The percent is clamped to 0–100 and negative amounts count as 0; integer division truncates,
    /// e.g. 5,000,000 at 10% gives 4,500,000.
    /// </summary>
    private static long Discount(long amount, int percent) => Math.Max(0, amount) * (100 - Math.Clamp(percent, 0, 100)) / 100;

    /// <summary>Merge a coin charge into the plan list (same coin type stacks).</summary>
    private static void AddCoins(List<ResetCoinCost> coins, RENVOLOR.DataModel.Configuration.CashShopCoinType coinType, int amount)
    {
        // Zero or negative charges add nothing, so a free coin type never appears in the plan.
        if (amount <= 0)
        {
            return;
        }

        var index = coins.FindIndex(c => c.CoinType == coinType);
        if (index < 0)
        {
            coins.Add(new ResetCoinCost(coinType, amount));
            return;
        }

        // The entry is replaced with the summed amount, capped at int.MaxValue.
        coins[index] = new ResetCoinCost(coinType, (int)Math.Min((long)coins[index].Amount + amount, int.MaxValue));
    }

    private int PointsAfter(ResetTier tier, ResetSubject subject, ResetPlan plan, bool vip)
    {
        // Total recomputes the whole total after the upgrade; Add gives the tier's points plus the
        // VIP percent, e.g. 700 at 10% gives 770; any other mode gives 0.
        switch (tier.PointsMode)
        {
            case ResetPointsMode.Total:
                return TotalPoints(plan.ResetsAfter, plan.RelifesAfter, vip);
            case ResetPointsMode.Add:
                long add = Math.Max(0, tier.Points);
                if (vip)
                {
                    add += add * Math.Max(0, Configuration.Vip.ExtraPointsPercent) / 100;
                }

                return (int)Math.Min(add, int.MaxValue);
            default:
                return 0;
        }
    }

    private ResetResult CostResult(ResetSubject subject, ResetPlan plan)
    {
        // The order is Zen, then coins, then items, and the first shortfall is returned.
        if (subject.Zen < plan.Zen)
        {
            return ResetResult.NotEnoughZen;
        }

        // A coin type missing from the subject counts as zero.
        if (plan.Coins.Any(c => subject.Coins.GetValueOrDefault(c.CoinType) < c.Amount))
        {
            return ResetResult.NotEnoughCoins;
        }

        foreach (var item in plan.Items)
        {
            // A null CountItems counts as zero owned, so any item charge fails; the first missing
            // item is stored on the plan.
            if ((subject.CountItems?.Invoke(item) ?? 0) < item.Count)
            {
                plan.MissingItem = item;
                return ResetResult.NotEnoughItems;
            }
        }

        return ResetResult.Ok;
    }

    /// <summary>
    /// Must be called with Store.Lock held, since it reads and writes Store.Data without locking.
    /// </summary>
    private ResetCharacterRecord RecordLocked(ResetSubject subject)
    {
        var characters = Store.Data.Characters;
        if (!characters.TryGetValue(subject.CharacterId, out var record))
        {
            // A character not yet recorded starts from its current reset count.
            record = new ResetCharacterRecord { Resets = subject.Resets };
            characters[subject.CharacterId] = record;
            Store.Changed();
        }

        // Name, login and class are refreshed to the subject's current values so rankings and the
        // log show the latest ones.
        if (record.Name != subject.Name || record.Login != subject.Login || record.Class != subject.Class)
        {
            record.Name = subject.Name;
            record.Login = subject.Login;
            record.Class = subject.Class;
            Store.Changed();
        }

        return record;
    }
}
