using System.Globalization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

/// <summary>
/// The competition rules: which tables a race has, how a score moves, when a period opens
/// and closes, and how a finished period settles into prizes.
///
/// A participant is the engine's <see cref="TopRaceParticipant.Key"/> — a character, or
/// <c>guild:{id}</c> for a guild race.
/// </summary>
public sealed partial class TopRaceEngine
{
    /// <summary>How far down the table the store keeps a finished period.</summary>
    public const int KeptRanks = 10;

    /// <summary>The format of the race-local dates in the event's configuration file.</summary>
    public const string DateFormat = "yyyy-MM-dd HH:mm";


    public TopRaceEngine(TopRacesConfiguration configuration, TopRaceStore store)
    {
        Configuration = configuration;
        Store = store;
        Clock = new MissionClock(configuration.TimeZone);
    }


    public TopRacesConfiguration Configuration { get; }

    public TopRaceStore Store { get; }

    /// <summary>Midnight in the event's time zone, so a daily race closes at local midnight.</summary>
    public MissionClock Clock { get; }

    /// <summary>The races that are switched on and have a key of their own.</summary>
    public IReadOnlyList<TopRaceDefinition> Races => Configuration.Races
        .Where(r => r.Enabled && !string.IsNullOrWhiteSpace(r.Id))
        .GroupBy(r => r.Id, StringComparer.Ordinal)
        .Select(g => g.First()).ToList();


    // ==================================================================================
    // SCOPE AND TABLES
    // ==================================================================================

    /// <summary>The race class (0…6) of a character's class number.</summary>
    public static int ClassOf(int characterClassNumber)
        => Math.Clamp(characterClassNumber / 4, 0, 6);

    /// <summary>
    /// The "N" format must match the one GuildIdOf parses with, or guild keys stop resolving.
    /// </summary>
    public static string GuildKey(Guid guildId) => $"guild:{guildId:N}";

    /// <summary>The guild a participant key names, or null for a character.</summary>
    public static Guid? GuildIdOf(string key)
        => key.StartsWith("guild:", StringComparison.Ordinal)
           && Guid.TryParseExact(key["guild:".Length..], "N", out var id) ? id : null;

    /// <summary>One race over one period, in the store's own shape.</summary>
    public static string RunKey(string raceId, string periodKey) => raceId + "|" + periodKey;

    /// <summary>
    /// The instant a race-local clock reading means. A day the clocks skip has no such instant, so
    /// it counts as the first moment after the skip; a day they run twice means the earlier one.
    /// </summary>
    public static DateTime LocalToUtc(DateTime local, TimeZoneInfo zone)
    {
        // Unspecified makes the reading count as wall time in the zone. ConvertTimeToUtc rejects a
        // Local or Utc kind paired with a different zone.
        local = DateTime.SpecifyKind(local, DateTimeKind.Unspecified);

        // Steps forward a minute at a time, up to one day, until the reading exists. For example,
        // with clocks jumping from 02:00 to 03:00, 02:30 becomes 03:00.
        for (var minutes = 0; minutes < 24 * 60 && zone.IsInvalidTime(local); minutes++)
            local = local.AddMinutes(1);

        // Subtracting the larger of the two offsets gives the earlier instant. For example, if
        // 02:30 occurs at both +2h and +1h, it maps to 00:30 UTC rather than 01:30 UTC.
        // ConvertTimeToUtc alone would not pick it this way.
        if (zone.IsAmbiguousTime(local))
            return DateTime.SpecifyKind(local - zone.GetAmbiguousTimeOffsets(local).Max(), DateTimeKind.Utc);

        return TimeZoneInfo.ConvertTimeToUtc(local, zone);
    }

    public static DateTime? ParseLocal(string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return null;

        // The 'T' is replaced so ISO-style text with a T separator parses. A date alone means
        // local midnight.
        return DateTime.TryParseExact(text.Trim().Replace('T', ' '),
            [DateFormat, "yyyy-MM-dd H:mm", "yyyy-MM-dd"],
            CultureInfo.InvariantCulture, DateTimeStyles.None, out var value) ? value : null;
    }

    /// <summary>The tables a race keeps: one for everyone, one per class, or one per independent.</summary>
    public static IReadOnlyList<int> TableClasses(TopRaceDefinition race)
        => race.IsGuildRace || race.Scope == TopRaceScope.WholeServer ? [-1]
         : race.Scope == TopRaceScope.OneClass ? [(int)race.Class]
         : Enum.GetValues<TopRaceClass>().Select(c => (int)c).ToList();

    /// <summary>
    /// Whether a score of the participant, from the given event, counts for the race: a one-class
    /// race counts only its class, and a race bound to an event only that event.
    /// </summary>
    private static bool Counts(TopRaceDefinition race, TopRaceParticipant participant, TopRaceEvent eventKind)
        => (race.IsGuildRace || race.Scope != TopRaceScope.OneClass || participant.Class == (int)race.Class)
           && (race.Event == TopRaceEvent.Any || race.Event == eventKind);

    /// <summary>The table a participant belongs to within a race, or -1 when the race keeps a single table.</summary>
    public static int TableOf(TopRaceDefinition race, int participantClass)
        => race.IsGuildRace || race.Scope == TopRaceScope.WholeServer ? -1
         : race.Scope == TopRaceScope.OneClass ? (int)race.Class
         : participantClass;


    // ==================================================================================
    // RANKING
    // ==================================================================================

    /// <summary>The prize band a rank falls into, provided the score reached the race's minimum.</summary>
    public static TopRacePrize? PrizeOf(TopRaceDefinition race, int rank, long value)
    {
        // A Minimum of zero or less still requires a positive score.
        if (rank < 1 || value < Math.Max(1, race.Minimum)) return null;

        // A RankTo below RankFrom means the single rank RankFrom. The first matching non-empty
        // band in list order wins when bands overlap.
        return race.Prizes.FirstOrDefault(p => rank >= p.RankFrom
            && rank <= Math.Max(p.RankFrom, p.RankTo) && !p.IsEmpty);
    }

    /// <summary>
    /// The id under which a prize is filed, so a retry cannot pay twice. A guild line has a
    /// member too: only that member gets the reward, and a retry must not hand it over once
    /// per member that asks.
    /// </summary>
    public static string PrizeReference(TopRaceResult result, int table, string key, Guid? memberId = null)
    {
        var member = memberId is { } id ? $":{id:N}" : string.Empty;

        // Payment checks compare this exact text. Any change to its shape makes every earlier
        // reference unknown, so those prizes would be paid again.
        return FormattableString.Invariant($"renvolor-top-race:{result.RaceId}:{result.PeriodKey}:{table}:{key}") + member;
    }

    /// <summary>
    /// A race prize as a grant, or <see langword="null"/> when there is nothing to send. A
    /// guild line also names the member, so the mail can say who carried it — two of a
    /// guild's members would otherwise read as one entry.
    /// </summary>
    public static CoinGrant? PrizeGrant(TopRaceResult result, int table, TopRaceLine line, string login,
        Guid? memberId = null, string? memberName = null)
    {
        // Only coins are granted here. A line with no coins or no login gives no grant.
        if (line.Coins <= 0 || string.IsNullOrEmpty(login)) return null;

        var who = memberName is null ? line.Name : line.Name + ", " + memberName;

        return new(login, line.CoinType, line.Coins,
            FormattableString.Invariant($"Top race \"{result.TitleEn}\" ({result.PeriodKey}): rank {line.Rank} ({who})"),
            PrizeReference(result, table, line.Key, memberId));
    }

    /// <summary>Replaces each <c>{key}</c> placeholder in the text with its value.</summary>
    public static string Fill(string? text, IReadOnlyDictionary<string, string> values)
    {
        var filled = text ?? string.Empty;

        // Replacements run in dictionary order. A value that contains another placeholder can be
        // filled again by a later key.
        foreach (var (key, value) in values)
            filled = filled.Replace("{" + key + "}", value, StringComparison.Ordinal);

        return filled;
    }


    // ==================================================================================
    // TIMING
    // ==================================================================================

    public TopRaceWindow? WindowOf(TopRaceDefinition race, DateTime nowUtc)
    {
        switch (race.Period)
        {
            case TopRacePeriod.Daily:
            {
                var day = Clock.Day(nowUtc);
                return new("d" + MissionClock.Key(day), Clock.StartOf(day), Clock.StartOf(day.AddDays(1)));
            }

            case TopRacePeriod.Weekly:
            {
                var week = Clock.WeekStart(nowUtc);
                return new("w" + MissionClock.Key(week), Clock.StartOf(week), Clock.StartOf(week.AddDays(7)));
            }

            case TopRacePeriod.Monthly:
            {
                var day = Clock.Day(nowUtc);
                var month = new DateOnly(day.Year, day.Month, 1);
                return new(FormattableString.Invariant($"m{month:yyyy-MM}"), Clock.StartOf(month), Clock.StartOf(month.AddMonths(1)));
            }

            default:
                // A custom race's window is the same whenever the clock is read, and the race
                // happens only while it is open: before it opens and when it closes there is no
                // period.
                var custom = CustomWindow(race);
                // The window is half-open, so the end instant already belongs to no period.
                return custom is not null && custom.StartUtc <= nowUtc && nowUtc < custom.EndUtc ? custom : null;
        }
    }

    /// <summary>A custom race's window, or <see langword="null"/> when its dates can not be read.</summary>
    public TopRaceWindow? CustomWindow(TopRaceDefinition race)
    {
        if (race.Period != TopRacePeriod.Custom) return null;
        if (ParseLocal(race.Start) is not { } start || ParseLocal(race.End) is not { } end) return null;

        var startUtc = LocalToUtc(start, Clock.TimeZone);
        var endUtc = LocalToUtc(end, Clock.TimeZone);

        // An end not after the start gives no window, so the race never opens.
        if (endUtc <= startUtc) return null;

        // The key comes from the local start at minute precision. Editing the start therefore
        // creates a new period, while editing the end does not.
        return new("c" + start.ToString("yyyyMMddHHmm", CultureInfo.InvariantCulture), startUtc, endUtc);
    }

    /// <summary>
    /// The first definition with an id wins, as in Races, using the same ordinal comparison.
    /// </summary>
    public TopRaceDefinition? Race(string raceId) => Races.FirstOrDefault(r => r.Id == raceId);


    // ==================================================================================
    // ROLLING PERIODS
    // ==================================================================================

    /// <summary>
    /// Closes every finished period and opens every period that should be open at
    /// <paramref name="nowUtc"/>, for every race whether or not anyone is scoring in it.
    /// </summary>
    public void Roll(DateTime nowUtc)
    {
        // Add and Observe call this while already holding the lock. The lock is re-entrant, so the
        // nested Roll does not block.
        lock (Store.Lock)
        {
            var data = Store.Data;

            // Copied first because runs are removed from the dictionary inside the loop.
            foreach (var (key, run) in data.Runs.ToList())
            {
                var race = Race(run.RaceId);

                // A run whose race was removed, disabled or shadowed by a duplicate id is dropped
                // without any history, and its scores go with it.
                if (race is null)
                {
                    data.Runs.Remove(key);
                    Store.Changed();
                    continue;
                }

                if (run.EndUtc > nowUtc)
                {
                    // A run in its own right ends when its window says, not when its calendar
                    // period does: a daily run is not this week's run carrying on.
                    var window = WindowOf(race, nowUtc) ?? (race.Period == TopRacePeriod.Custom ? CustomWindow(race) : null);

                    // A key that no longer matches, such as a race switched from daily to weekly,
                    // falls through and closes the run now, even though its stored end is still
                    // ahead.
                    if (window is not null && window.Key == run.PeriodKey)
                    {
                        // A changed end date keeps the custom key, which comes from the start. The
                        // open run takes the new end instead of ending as a different period.
                        if (window.EndUtc != run.EndUtc)
                        {
                            run.EndUtc = window.EndUtc;
                            Store.Changed();
                        }

                        if (run.EndUtc > nowUtc) continue;
                    }
                }

                // The run could not be carried on, or could and has now ended: a period only ever
                // ends once, and its history is written exactly once.
                data.Runs.Remove(key);

                // Guards against a second history entry for the same race and period.
                if (!data.History.Any(h => h.RaceId == run.RaceId && h.PeriodKey == run.PeriodKey))
                    data.History.Insert(0, Finish(race, run));

                Store.Changed();
            }

            TrimHistoryLocked();

            foreach (var race in Races)
            {
                var window = WindowOf(race, nowUtc);

                if (window is null) continue;

                var runKey = RunKey(race.Id, window.Key);

                if (data.Runs.ContainsKey(runKey)) continue;
                // A period already in the history is never reopened within the same window, even
                // if the race is re-enabled or its run was closed early.
                if (data.History.Any(h => h.RaceId == race.Id && h.PeriodKey == window.Key)) continue;

                data.Runs[runKey] = new() { RaceId = race.Id, PeriodKey = window.Key, StartUtc = window.StartUtc, EndUtc = window.EndUtc };
                Store.Changed();
            }
        }
    }

    /// <summary>
    /// Adds a score to every period the event is being scored in now. Returns how many
    /// periods it was added to.
    /// </summary>
    public int Add(TopRaceParticipant participant, TopRaceKind kind, long amount, DateTime nowUtc,
        TopRaceEvent eventKind = TopRaceEvent.Any)
    {
        // Zero and negative amounts are ignored, so a score can only grow.
        if (amount <= 0 || string.IsNullOrEmpty(participant.Key)) return 0;

        lock (Store.Lock)
        {
            // Rolling first means a score lands in the period open now, not in one that has just
            // ended.
            Roll(nowUtc);

            var added = 0;

            foreach (var (race, run) in RunningLocked(nowUtc))
            {
                // LevelReached is never summed. It is set only by Observe, as a maximum.
                if (race.Kind != kind || kind == TopRaceKind.LevelReached) continue;
                if (!Counts(race, participant, eventKind)) continue;

                var entry = EntryLocked(run, participant);
                entry.Value += amount;
                entry.UpdatedAtUtc = nowUtc;
                added++;
                Store.Changed();
            }

            return added;
        }
    }

    /// <summary>
    /// Notes where a character is now, and scores whatever moved while the event was
    /// watching. The first sight of a character only records where they stand: the levels
    /// and resets gained before then do not count.
    /// </summary>
    public void Observe(TopRaceParticipant participant, int level, int resets, DateTime nowUtc)
    {
        if (string.IsNullOrEmpty(participant.Key)) return;

        lock (Store.Lock)
        {
            var data = Store.Data;

            if (!data.Seen.TryGetValue(participant.Key, out var seen))
            {
                data.Seen[participant.Key] = new() { Level = level, Resets = resets };
                Store.Changed();
            }
            else
            {
                // Negative differences move the baseline but score nothing. For example, a reset
                // from level 400 to level 1 gives levels -399 and resetsGained 1, so only the
                // reset scores.
                var levels = level - seen.Level;
                var resetsGained = resets - seen.Resets;

                if (levels != 0 || resetsGained != 0)
                {
                    seen.Level = level;
                    seen.Resets = resets;
                    Store.Changed();
                }

                if (levels > 0) Add(participant, TopRaceKind.LevelsGained, levels, nowUtc);
                if (resetsGained > 0) Add(participant, TopRaceKind.ResetsGained, resetsGained, nowUtc);
            }

            // Needed because neither Add above may have run, and the level race below must see the
            // current periods.
            Roll(nowUtc);

            foreach (var (race, run) in RunningLocked(nowUtc))
            {
                if (race.Kind != TopRaceKind.LevelReached || level <= 0) continue;
                if (!Counts(race, participant, TopRaceEvent.Any)) continue;

                var entry = EntryLocked(run, participant);

                // Keeps the highest level seen in the period, so a reset never lowers a
                // LevelReached score.
                if (level > entry.Value)
                {
                    entry.Value = level;
                    entry.UpdatedAtUtc = nowUtc;
                    Store.Changed();
                }
            }
        }
    }


    // ==================================================================================
    // READING THE TABLES
    // ==================================================================================

    /// <summary>Every race open at the given time, closing periods as it does so.</summary>
    public List<(TopRaceDefinition Race, TopRaceRun Run)> Running(DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            Roll(nowUtc);
            return RunningLocked(nowUtc).ToList();
        }
    }

    /// <summary>A race's open run, if it has one right now.</summary>
    public TopRaceRun? Run(string raceId, DateTime nowUtc)
        => Running(nowUtc).FirstOrDefault(r => r.Race.Id == raceId).Run;

    /// <summary>Custom races whose window has not opened yet, soonest first.</summary>
    public List<(TopRaceDefinition Race, TopRaceWindow Window)> Upcoming(DateTime nowUtc)
        => Races.Select(r => (Race: r, Window: CustomWindow(r)))
            .Where(r => r.Window is not null && r.Window.StartUtc > nowUtc)
            .Select(r => (r.Race, Window: r.Window!))
            .OrderBy(r => r.Window.StartUtc).ToList();

    /// <summary>A race's live standings, best first, optionally cut to one class's table.</summary>
    public List<TopRaceStanding> Standings(TopRaceDefinition race, TopRaceRun run, int table, int count = KeptRanks)
    {
        lock (Store.Lock) return StandingsLocked(race, run, table, count);
    }

    /// <summary>A participant's live rank and score in a race, within the table they are in.</summary>
    public (int Rank, long Value) RankOf(TopRaceDefinition race, TopRaceRun run, string key)
    {
        lock (Store.Lock)
        {
            if (!run.Entries.TryGetValue(key, out var entry)) return (0, 0);

            // int.MaxValue ranks the whole table. An entry with zero score is left out of the
            // ranking and gets rank 0.
            var rank = StandingsLocked(race, run, TableOf(race, entry.Class), int.MaxValue)
                .FirstOrDefault(s => s.Entry.Key == key)?.Rank ?? 0;

            return (rank, entry.Value);
        }
    }

    /// <summary>The finished periods, newest first.</summary>
    public List<TopRaceResult> History(DateTime nowUtc, int count = int.MaxValue)
    {
        lock (Store.Lock)
        {
            Roll(nowUtc);
            return Store.Data.History.Take(count).ToList();
        }
    }

    /// <summary>Every unpaid result, oldest first, so collection pays things in the order they were owed.</summary>
    public List<TopRaceResult> TakeUnpaid(DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            Roll(nowUtc);
            // The history is stored newest first, so reversing it puts the oldest first.
            return Store.Data.History.Where(h => !h.Paid).Reverse().ToList();
        }
    }

    /// <summary>
    /// The announcements the hook owes: the races that opened since it last looked, and the
    /// finished periods it has not yet heard — oldest first, so a restart that missed two of
    /// them tells both.
    /// </summary>
    public (List<(TopRaceDefinition Race, TopRaceRun Run)> Started, List<TopRaceResult> Finished) TakeAnnouncements(DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            Roll(nowUtc);

            var started = RunningLocked(nowUtc).Where(r => !r.Run.StartAnnounced).ToList();

            // Flags are set before the caller announces anything. A second call returns nothing
            // again, even if the first announcement never went out.
            foreach (var r in started) r.Run.StartAnnounced = true;

            var finished = Store.Data.History.Where(h => !h.EndAnnounced).Reverse().ToList();

            foreach (var r in finished) r.EndAnnounced = true;

            if (started.Count > 0 || finished.Count > 0) Store.Changed();

            return (started, finished);
        }
    }


    // ==================================================================================
    // PAYMENT OUTCOMES
    // ==================================================================================

    /// <summary>Records a paid reference once: a retry must not send a second item.</summary>
    public bool NotePaid(TopRaceResult result, string reference)
    {
        lock (Store.Lock)
        {
            // False means the reference is already recorded and nothing must be sent.
            if (result.PaidReferences.Contains(reference)) return false;

            result.PaidReferences.Add(reference);
            Store.Changed();
            return true;
        }
    }

    public void MarkPaid(TopRaceResult result)
    {
        lock (Store.Lock)
        {
            result.Paid = true;
            // A result that is newly paid may now be trimmed.
            TrimHistoryLocked();
            Store.Changed();
        }
    }


    // ------------------------------------------------------------------
    // OWED REWARDS
    // ------------------------------------------------------------------

    /// <summary>
    /// Records a reward owed to a character. Taken by reference, so the same win asking
    /// twice leaves one entry.
    /// </summary>
    public bool AddOwed(string characterId, TopRaceOwedReward reward)
    {
        lock (Store.Lock)
        {
            var data = Store.Data;

            if (!data.Owed.TryGetValue(characterId, out var list))
                data.Owed[characterId] = list = [];

            // Duplicates are checked per character only.
            if (list.Any(r => r.Reference == reward.Reference)) return false;

            list.Add(reward);
            Store.Changed();
            return true;
        }
    }

    /// <summary>Everything owed to a character, in the order it was won.</summary>
    public List<TopRaceOwedReward> Owed(string characterId)
    {
        // A copy, so the caller cannot change the stored list.
        lock (Store.Lock)
            return Store.Data.Owed.TryGetValue(characterId, out var list) ? [.. list] : [];
    }

    /// <summary>Takes everything owed to a character off the books, for the sending to settle on.</summary>
    public List<TopRaceOwedReward> TakeOwed(string characterId)
    {
        lock (Store.Lock)
        {
            // The whole list leaves the books. Whatever the caller does not send must come back
            // through ReturnOwed, or it is lost.
            if (!Store.Data.Owed.Remove(characterId, out var list)) return [];

            Store.Changed();
            return list;
        }
    }

    /// <summary>Puts the unsent remainder back on the character's books.</summary>
    public void ReturnOwed(string characterId, IEnumerable<TopRaceOwedReward> rewards)
    {
        // Each reward locks separately. A reward added between TakeOwed and this call stays ahead
        // of the returned ones. References already present are skipped.
        foreach (var reward in rewards) AddOwed(characterId, reward);
    }


    // ==================================================================================
    // STATE
    // ==================================================================================

    private static TopRaceEntry EntryLocked(TopRaceRun run, TopRaceParticipant participant)
    {
        if (!run.Entries.TryGetValue(participant.Key, out var entry))
            run.Entries[participant.Key] = entry = new() { Key = participant.Key };

        // An empty name or login never replaces one already known.
        if (!string.IsNullOrEmpty(participant.Name)) entry.Name = participant.Name;
        if (!string.IsNullOrEmpty(participant.Login)) entry.Login = participant.Login;

        // The class is always overwritten, so a participant whose class changes moves to the new
        // table with the whole score.
        entry.Class = participant.Class;
        return entry;
    }

    /// <summary>
    /// Entries with no score are left out. Ties go to the earlier last update, then to the key in
    /// ordinal order, so the order is total. A negative table means every entry.
    /// </summary>
    private static List<TopRaceStanding> StandingsLocked(TopRaceDefinition race, TopRaceRun run, int table, int count)
        => run.Entries.Values.Where(e => e.Value > 0 && (table < 0 || TableOf(race, e.Class) == table))
            .OrderByDescending(e => e.Value).ThenBy(e => e.UpdatedAtUtc).ThenBy(e => e.Key, StringComparer.Ordinal)
            .Take(count).Select((e, index) => new TopRaceStanding(index + 1, e)).ToList();

    private IEnumerable<(TopRaceDefinition Race, TopRaceRun Run)> RunningLocked(DateTime nowUtc)
    {
        // Runs come out soonest-ending first.
        foreach (var run in Store.Data.Runs.Values.OrderBy(r => r.EndUtc))
        {
            if (run.StartUtc > nowUtc || nowUtc >= run.EndUtc) continue;

            if (Race(run.RaceId) is { } race) yield return (race, run);
        }
    }

    private TopRaceResult Finish(TopRaceDefinition race, TopRaceRun run)
    {
        var result = new TopRaceResult
        {
            RaceId = race.Id, TitleEn = race.TitleEn, TitleVi = race.TitleViOrEn,
            Kind = race.Kind, Period = race.Period, PeriodKey = run.PeriodKey,
            StartUtc = run.StartUtc, EndUtc = run.EndUtc,
        };

        // Enough of the table to decide who is prized, broadcast, or announceable: keeping
        // only the prized ranks would throw away the chance to read someone their result.
        var keep = Math.Max(KeptRanks, race.Prizes.Select(p => Math.Max(p.RankFrom, p.RankTo)).DefaultIfEmpty().Max());

        foreach (var table in TableClasses(race))
        {
            var standings = StandingsLocked(race, run, table, keep);

            // Tables with no scored entry are omitted from the result.
            if (standings.Count == 0) continue;

            var result_table = new TopRaceTable { Class = table };

            foreach (var standing in standings)
            {
                // Prize bands apply per table, so each class table pays its own ranks.
                var prize = PrizeOf(race, standing.Rank, standing.Entry.Value);

                result_table.Lines.Add(new()
                {
                    Rank = standing.Rank, Key = standing.Entry.Key, Name = standing.Entry.Name,
                    Login = standing.Entry.Login, Class = standing.Entry.Class, Value = standing.Entry.Value,
                    Prized = prize is not null, Coins = prize?.Coins ?? 0,
                    CoinType = prize?.CoinType ?? default, Zen = prize?.Zen ?? 0,
                    Items = prize?.Items.Where(i => i.Count > 0).Select(i => new MissionItemReward
                    {
                        Group = i.Group, Number = i.Number, Level = i.Level, Count = i.Count,
                    }).ToList() ?? [],
                });
            }

            result.Tables.Add(result_table);
        }

        // A race that paid no one settles the moment it closes: there is no mail to take.
        result.Paid = result.Tables.All(t => t.Lines.All(l => !l.Prized));
        return result;
    }

    private void TrimHistoryLocked()
    {
        var history = Store.Data.History;
        // At least one finished period is always kept.
        var keep = Math.Max(1, Configuration.HistoryKept);

        while (history.Count > keep)
        {
            // Only ever the oldest paid period that has also been announced: an unpaid line (a
            // prize the game refused) and an unheard finish each stay until the event is told.
            var index = history.FindLastIndex(h => h.Paid && h.EndAnnounced);

            // History is newest first, so this is the oldest entry that may go. When even that one
            // lies among the newest keep, nothing can go. For example, with keep 3 and the two
            // oldest of five unpaid, all five stay.
            if (index < keep) break;

            history.RemoveAt(index);
            Store.Changed();
        }
    }
}
