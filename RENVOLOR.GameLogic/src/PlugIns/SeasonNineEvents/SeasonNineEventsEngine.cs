using System.Runtime.CompilerServices;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.DataModel;
using RENVOLOR.GameLogic.PlugIns.Timetable;
using RENVOLOR.GameLogic.Views.Inventory;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineEvents;

/// <summary>
/// Season 9 scheduled-event quantitative rules: day filters,
/// tournament stage inference, Trophy-of-Battle item rate, survival penalty
/// gift tier, and delivery of the pending owed reward. Kept pure and stateless.
/// </summary>
public static class SeasonNineEventsEngine
{
    /// <summary>
    /// True when <paramref name="allowedDaysCsv"/> is empty (every day) or
    /// contains the textual day (3-letter abbreviation, full name, or numeric
    /// <c>DayOfWeek</c>) equal to <paramref name="day"/>, compared
    /// case-insensitively with thursday/thur treated as the same weekday.
    /// </summary>
    public static bool IsDayAllowed(string? allowedDaysCsv, DayOfWeek day)
    {
        // An empty or whitespace list allows every day.
        if (string.IsNullOrWhiteSpace(allowedDaysCsv))
            return true;

        var abbrev = day.ToString()[..3];
        var full = day.ToString();
        var numeric = ((int)day).ToString(System.Globalization.CultureInfo.InvariantCulture);

        // Commas, semicolons and spaces all separate tokens.
        foreach (var token in allowedDaysCsv.Split(new[] { ',', ';', ' ' },
                     StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            if (token.Equals(abbrev, StringComparison.OrdinalIgnoreCase) ||
                token.Equals(full, StringComparison.OrdinalIgnoreCase) ||
                token.Equals(numeric, StringComparison.OrdinalIgnoreCase))
                return true;
            // The three-letter abbreviation of Thursday is "Thu", so "Thur" needs its own check.
            if (day == DayOfWeek.Thursday && token.Equals("Thur", StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    /// <summary>day-of-month integers parsed from a CSV (1-31); empty/invalid
    /// entries ignored.</summary>
    public static HashSet<int> ParseDayNumbers(string? csv)
    {
        var set = new HashSet<int>();
        if (string.IsNullOrWhiteSpace(csv)) return set;
        foreach (var token in csv.Split(new[] { ',', ';', ' ' },
                     StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            // Non-numeric tokens and values outside 1-31 are dropped without error.
            if (int.TryParse(token, System.Globalization.NumberStyles.Integer,
                             System.Globalization.CultureInfo.InvariantCulture, out var n)
                && n is >= 1 and <= 31)
                set.Add(n);
        }
        return set;
    }

    /// <summary>
    /// Infers the Chaos Castle Survival stage for a day-of-month schedule:
    /// the elimination day list → <see cref="TournamentStage.Elimination"/>
    /// (semi-final days override), the final day → <see cref="TournamentStage.Final"/>,
    /// everything else → <see cref="TournamentStage.Practice"/>.
    /// </summary>
    public static string ResolveTournamentStage(int dayOfMonth, string? eliminationDaysCsv,
        string? semiFinalDaysCsv, int finalDay)
    {
        // The final day wins over the semi-final and elimination lists, and semi-final days win
        // over elimination days.
        if (dayOfMonth == finalDay) return TournamentStage.Final;
        if (ParseDayNumbers(semiFinalDaysCsv).Contains(dayOfMonth)) return TournamentStage.SemiFinal;
        if (ParseDayNumbers(eliminationDaysCsv).Contains(dayOfMonth)) return TournamentStage.Elimination;
        return TournamentStage.Practice;
    }

    /// <summary>True when <paramref name="dayOfMonth"/> lies within
    /// <paramref name="fromDay"/>-<paramref name="toDay"/> (inclusive). A non-positive
    /// <paramref name="fromDay"/> disables the range.</summary>
    public static bool IsInRewardDayRange(int dayOfMonth, int fromDay, int toDay)
        => fromDay > 0 && toDay >= fromDay && dayOfMonth >= fromDay && dayOfMonth <= toDay;

    /// <summary>
    /// Season 9.0 Trophy-of-Battle item mix rate: clamp(baseRate + trophies*add
    /// - band), 1..100, where band = (trophies-1)/10 + 1 selects the base rate.
    /// </summary>
    public static int CalculateTrophyOfBattleMixRate(int trophyCount, int baseRateLow,
        int baseRateMid, int baseRateHigh, int addRate)
    {
        var trophies = Math.Clamp(trophyCount, 1, 100);
        var band = ((trophies - 1) / 10) + 1;
        var baseRate = band <= 4 ? baseRateLow : band <= 7 ? baseRateMid : baseRateHigh;
        // Example: baseRateLow=20, addRate=1, trophyCount=25 gives band 3, so the rate is 20 + 25
        // - 3 = 42. Bands 1-4 cover trophies 1-40, bands 5-7 cover 41-70, and bands 8-10 cover
        // 71-100.
        return Math.Clamp(baseRate + trophies * addRate - band, 1, 100);
    }

    /// <summary>Season 9 Chaos Castle Survival penalty gift number by stage.</summary>
    public static short ResolveChaosCastleSurvivalGiftNumber(string? stage) => stage switch
    {
        TournamentStage.Final => 257,
        TournamentStage.SemiFinal => 256,
        _ => 254,
    };

    /// <summary>
    /// True when <paramref name="utcNow"/> converted to <paramref name="timeZoneId"/>
    /// is on <paramref name="dayOfWeekFilter"/> (0=Sun..6=Sat, or -1 for no day
    /// filter), is allowed by <paramref name="allowedDaysCsv"/>, and its HH:mm is in
    /// <paramref name="dailyTimes"/> (each entry "HH:mm"). Returns the matched local
    /// time ("yyyy-MM-dd HH:mm") or null.
    /// </summary>
    public static string? ResolveDueScheduleSlot(IEnumerable<string>? dailyTimes, string? timeZoneId,
        DateTime utcNow, string? allowedDaysCsv = null, int dayOfWeekFilter = -1)
    {
        // A null list yields null. An empty list also yields null because no slot can match.
        if (dailyTimes == null) return null;

        var zone = TimetableEngine.ResolveTimeZone(timeZoneId);
        // SpecifyKind forces Utc because ConvertTimeFromUtc throws when handed a Local-kind value.
        // It keeps the same ticks, so callers must pass a real UTC instant.
        var local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcNow, DateTimeKind.Utc), zone);
        // The day filter uses the local day in the resolved zone, not the UTC day.
        if (dayOfWeekFilter >= 0 && (int)local.DayOfWeek != dayOfWeekFilter) return null;
        if (!IsDayAllowed(allowedDaysCsv, local.DayOfWeek)) return null;

        var hhmm = local.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        foreach (var slot in dailyTimes)
        {
            // A null or unparsable slot is skipped rather than failing the whole list.
            if (!TimeSpan.TryParseExact(slot?.Trim(), @"hh\:mm", System.Globalization.CultureInfo.InvariantCulture,
                    out var span))
                continue;
            // This rebuilds the slot as zero-padded "HH:mm" so it compares ordinally with the
            // local time. Only an exact minute match counts, so a slot is due only during that one
            // minute.
            var key = $"{span.Hours:D2}:{span.Minutes:D2}";
            if (string.Equals(key, hhmm, StringComparison.Ordinal))
                return local.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }
        return null;
    }

    /// <summary>Delivers a pending owed reward to a connected player via the
    /// inventory API and pushes the client UI updates. Returns false when delivery
    /// is not possible right now (zen/inventory full), after rolling back the items
    /// added so far.</summary>
    public static async ValueTask<bool> TryDeliverGoodsAsync(Player player,
        S9EventOwedReward reward)
    {
        // Without an inventory nothing is changed and the reward stays owed.
        if (player.Inventory is not { } inventory)
            return false;

        var added = new List<Item>();
        if (reward.ItemGroup >= 0 && reward.ItemCount > 0)
        {
            var definition = player.GameContext.Configuration.Items
                .FirstOrDefault(d => d.Group == reward.ItemGroup && d.Number == reward.ItemNumber);
            // An unknown item definition skips the items silently. Zen is still paid and the
            // method returns true.
            if (definition != null)
            {
                // The requested level is capped at the definition's maximum level.
                var level = Math.Min(reward.ItemLevel, definition.MaximumItemLevel);
                // At most 20 separate Item instances are created per reward, and at least one
                // whenever ItemCount is positive.
                var count = Math.Clamp(reward.ItemCount, 1, 20);
                for (var i = 0; i < count; i++)
                {
                    var item = player.PersistenceContext.CreateNew<Item>();
                    item.Definition = definition;
                    item.Level = level;
                    // Stackable items start as a single piece. Others get full durability.
                    item.Durability = item.IsStackable() ? 1 : item.GetMaximumDurabilityOfOnePiece();

                    // Space is checked per piece, so an inventory that fills partway through fails
                    // here after earlier pieces were already added.
                    var slot = inventory.CheckInvSpace(item);
                    if (slot is not { } itemSlot || !await inventory.AddItemAsync(itemSlot, item).ConfigureAwait(false))
                    {
                        // The failing piece never reached the inventory, so it is only detached
                        // from the persistence context. The pieces already placed are removed and
                        // deleted by the rollback.
                        player.PersistenceContext.Detach(item);
                        await RollBackAsync().ConfigureAwait(false);
                        return false;
                    }

                    added.Add(item);
                }
            }
        }

        // Zen is capped at int.MaxValue. A refused money add after items were placed rolls those
        // items back, so the reward is all-or-nothing.
        if (reward.Zen > 0 && !player.TryAddMoney((int)Math.Min(int.MaxValue, reward.Zen)))
        {
            await RollBackAsync().ConfigureAwait(false);
            return false;
        }

        // Client notifications are sent only after every item and the zen have been applied, so
        // the client never sees items that a later rollback removes.
        foreach (var item in added)
            await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);

        if (reward.Zen > 0)
            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);

        return true;

        // Rollback removes each placed item from the inventory and deletes it from persistence.
        async ValueTask RollBackAsync()
        {
            foreach (var back in added)
            {
                await inventory.RemoveItemAsync(back).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(back).ConfigureAwait(false);
            }
        }
    }

    /// <summary>Tournament stage labels for Chaos Castle Survival.</summary>
    public static class TournamentStage
    {
        public const string Practice = "Practice";
        public const string Elimination = "Elimination";
        public const string SemiFinal = "SemiFinal";
        public const string Final = "Final";
    }

    /// <summary>One Acheron obelisk spawn: index, map, monster number and coordinates.</summary>
    public readonly record struct ObeliskSpec(byte Index, short MapNumber, short MonsterNumber, byte X, byte Y);

    /// <summary>The three Acheron obelisks.</summary>
    public static IReadOnlyList<ObeliskSpec> AcheronObelisks { get; } =
    [
        new(1, 92, 598, 89, 41),
        new(2, 92, 598, 188, 101),
        new(3, 96, 598, 162, 54),
    ];

    /// <summary>Acheron guardian monster numbers (632-641).</summary>
    public static IReadOnlyList<short> AcheronGuardianMonsterIds { get; } =
        [632, 633, 634, 635, 636, 637, 638, 639, 640, 641];

    /// <summary>Arca battle monster numbers (592-596 and 611-615).</summary>
    public static IReadOnlyList<short> ArcaBattleMonsterIds { get; } =
        [592, 593, 594, 595, 596, 611, 612, 613, 614, 615];

    /// <summary>Chaos Castle Survival monster numbers.</summary>
    public static IReadOnlyList<short> ChaosCastleSurvivalMonsterIds { get; } = [644, 645];

    /// <summary>Uruk mountain guard monster numbers (678-680).</summary>
    public static IReadOnlyList<short> UrukMountainGuardMonsterIds { get; } = [678, 679, 680];

    /// <summary>Tormented Square round spec: round number, monster number,
    /// monster count, whether it is a boss round, and the point reward.</summary>
    public readonly record struct TormentedRoundSpec(
        int RoundNumber,
        short MonsterNumber,
        int Count,
        bool IsBossRound,
        int PointReward);

    /// <summary>
    /// Rounds 5, 10 and 15 are boss rounds with 50 monsters. All other rounds spawn 130.
    /// </summary>
    public static IReadOnlyList<TormentedRoundSpec> TormentedSquareRounds { get; } =
    [
        new(1, 572, 130, false, 300),
        new(2, 344, 130, false, 600),
        new(3, 549, 130, false, 900),
        new(4, 575, 130, false, 1200),
        new(5, 315, 50, true, 3000),
        new(6, 550, 130, false, 1500),
        new(7, 552, 130, false, 1800),
        new(8, 314, 130, false, 2100),
        new(9, 335, 130, false, 2400),
        new(10, 557, 50, true, 10000),
        new(11, 554, 130, false, 2700),
        new(12, 336, 130, false, 3000),
        new(13, 337, 130, false, 3300),
        new(14, 556, 130, false, 5000),
        new(15, 340, 50, true, 200000),
    ];
}
