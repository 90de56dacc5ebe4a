/*
 * Applies the rules for missions, daily streaks, online-time coins, the login calendar, level and
 * reset milestones and invites to per-character and per-account records kept in the MissionStore.
 * Each method that touches a record holds Store.Lock for that work and calls Store.Changed() after
 * changing it. Most of them first bring the record up to date with RollPeriods for character
 * mission progress or AccountToday for account day counters. Payouts come back as CoinGrant values
 * whose reference string names the login or character, the period and the item paid. Claims take
 * two steps, CheckClaim then MarkClaimed, and Unclaim and ReturnStreakBonus undo a claim or a
 * taken bonus.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// The pure rules of the mission board.
/// </summary>
public sealed class MissionEngine(MissionsConfiguration configuration, MissionStore store)
{
    /// <summary>
    /// Holds 32 symbols, so RandomNumberGenerator.GetInt32 picks each position evenly, and the six
    /// positions give 32^6 = 1,073,741,824 possible codes.
    /// </summary>
    private const string InviteCodeAlphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    public MissionsConfiguration Configuration { get; } = configuration;

    public MissionStore Store { get; } = store;

    /// <summary>
    /// Built once from the TimeZone and ResetHour values passed at construction. The day, week and
    /// month keys used below all come from it.
    /// </summary>
    public MissionClock Clock { get; } = new(configuration.TimeZone, configuration.ResetHour);

    /// <summary>Missions that have to be completed for the streak to advance a day.</summary>
    public int StreakRequired
    {
        // Example: with 5 enabled daily missions, a configured 0 gives 5, a configured 3 gives 3
        // and a configured 8 gives 5. With no daily missions it gives 0, and UpdateStreak then
        // never advances the streak.
        get
        {
            int daily = Configuration.Enabled(MissionPeriod.Daily).Count();
            int configured = Configuration.StreakMissionsRequired;
            return configured > 0 ? Math.Min(configured, daily) : daily;
        }
    }

    /// <summary>
    /// Uses the current UTC time. The list holds each mission that this call brought to its target.
    /// </summary>
    public IReadOnlyList<MissionDefinition> AddProgress(string characterId, MissionKind kind, long amount, Func<MissionDefinition, bool>? matches = null)
        => this.AddProgress(characterId, kind, amount, matches, DateTime.UtcNow);

    /// <inheritdoc cref="AddProgress(string, MissionKind, long, Func{MissionDefinition, bool}?)"/>
    public IReadOnlyList<MissionDefinition> AddProgress(string characterId, MissionKind kind, long amount, Func<MissionDefinition, bool>? matches, DateTime nowUtc)
    {
        // A zero or negative amount returns at once, without rolling periods or touching the
        // store.
        if (amount <= 0)
        {
            return Array.Empty<MissionDefinition>();
        }

        List<MissionDefinition> completed = null;
        lock (Store.Lock)
        {
            var state = Store.Character(characterId);
            // Rolls periods before adding, so progress from an earlier day or week is cleared and
            // not extended.
            RollPeriods(state, nowUtc);
            foreach (var mission in Configuration.Missions)
            {
                // Uses the same filter as Configuration.Enabled, plus the kind check, but across
                // both periods.
                if (!mission.Enabled || mission.Kind != kind || string.IsNullOrWhiteSpace(mission.Id))
                {
                    continue;
                }

                // The optional predicate narrows matches further. For example, it can accept only
                // certain events for one kind.
                if (matches != null && !matches(mission))
                {
                    continue;
                }

                // Passing create=true makes the first progress toward a mission create its entry.
                var progress = ProgressOf(state, mission, true);
                // A target of zero or below counts as 1, so such a mission completes on its first
                // progress.
                int target = Math.Max(1, mission.Target);
                // A mission already at its target is skipped, so it is reported as completed only
                // once per period.
                if (progress.Value >= target)
                {
                    continue;
                }

                // The sum is computed in long and capped at the target, so the cast cannot
                // overflow. Example: target 300, value 290 and amount 25 give 300, and the mission
                // goes into the completed list.
                progress.Value = (int)Math.Min(target, progress.Value + amount);
                Store.Changed();
                if (progress.Value >= target)
                {
                    completed ??= new List<MissionDefinition>();
                    completed.Add(mission);
                }
            }

            // The streak is checked only when this call completed a daily mission.
            if (completed?.Any(m => m.Period == MissionPeriod.Daily) == true)
            {
                UpdateStreak(state, nowUtc);
            }
        }

        // Returns an empty array, never null, when nothing completed.
        return (IReadOnlyList<MissionDefinition>)completed ?? Array.Empty<MissionDefinition>();
    }

    /// <summary>
    /// Looks up an enabled mission by its exact (ordinal) id. AlreadyClaimed wins over the progress
    /// check, and a mission with no progress entry counts as NotFinished.
    /// </summary>
    public MissionClaimResult CheckClaim(string characterId, string missionId, DateTime nowUtc, out MissionDefinition mission)
    {
        mission = Configuration.Missions.FirstOrDefault(m => m.Enabled && string.Equals(m.Id, missionId, StringComparison.Ordinal));
        if (mission == null)
        {
            return MissionClaimResult.Unknown;
        }

        lock (Store.Lock)
        {
            var state = Store.Character(characterId);
            RollPeriods(state, nowUtc);
            // Passing create=false keeps a mere check from adding entries.
            var progress = ProgressOf(state, mission, false);
            if (progress?.Claimed == true)
            {
                return MissionClaimResult.AlreadyClaimed;
            }

            return progress != null && progress.Value >= Math.Max(1, mission.Target)
                ? MissionClaimResult.Ok
                : MissionClaimResult.NotFinished;
        }
    }

    /// <summary>
    /// On success, reference holds a string unique to character, period and mission, so the same
    /// mission claimed in the next period gets a new reference.
    /// </summary>
    public bool MarkClaimed(string characterId, string missionId, DateTime nowUtc, out string reference)
    {
        reference = string.Empty;
        if (CheckClaim(characterId, missionId, nowUtc, out var mission) != MissionClaimResult.Ok)
        {
            return false;
        }

        // CheckClaim releases the lock before this block takes it again. The Claimed re-check
        // below covers a claim made by another thread in between.
        lock (Store.Lock)
        {
            var state = Store.Character(characterId);
            var progress = ProgressOf(state, mission, false);
            if (progress.Claimed)
            {
                return false;
            }

            progress.Claimed = true;
            string periodKey = mission.Period == MissionPeriod.Daily ? state.DailyKey : state.WeeklyKey;
            reference = $"mission:{characterId}:{periodKey}:{mission.Id}";
            Store.Changed();
            return true;
        }
    }

    /// <summary>
    /// Returns (0, false) when the character has no entry for the mission in its current period.
    /// </summary>
    public (int, bool) GetProgress(string characterId, MissionDefinition mission, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            var state = Store.Character(characterId);
            RollPeriods(state, nowUtc);
            var progress = ProgressOf(state, mission, false);
            return (progress?.Value ?? 0, progress?.Claimed ?? false);
        }
    }

    /// <summary>
    /// Counts claimed missions in the stored daily and weekly maps plus rewarded milestone levels.
    /// Periods are not rolled here, so the count reflects the period the state was last rolled to.
    /// </summary>
    public int GetAchievementCount(string characterId)
    {
        lock (Store.Lock)
        {
            var state = Store.Character(characterId);
            return state.Daily.Values.Count(p => p.Claimed)
                + state.Weekly.Values.Count(p => p.Claimed)
                + state.MilestonesRewarded.Count;
        }
    }

    /// <summary>
    /// Returns the streak count, whether today already counted, and whether a bonus is waiting.
    /// </summary>
    public (int, bool, bool) GetStreak(string characterId, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            var state = Store.Character(characterId);
            DateOnly today = Clock.Day(nowUtc);
            DateOnly? lastDay = MissionClock.Parse(state.StreakLastDay);
            bool doneToday = lastDay == today;
            // The stored count is shown only if the last streak day is today or yesterday.
            // Example: a last day two days ago with StreakCount 5 shows 0, although 5 stays stored
            // until UpdateStreak restarts it.
            int count = lastDay is { } day && (day == today || day == today.AddDays(-1)) ? state.StreakCount : 0;
            return (count, doneToday, state.StreakBonusDay != null);
        }
    }

    public bool TakeStreakBonus(string characterId, out string reference)
    {
        lock (Store.Lock)
        {
            var state = Store.Character(characterId);
            // Set before the null check because the out parameter must be assigned on every path.
            // With no pending bonus, the reference ends with an empty day.
            reference = "streak:" + characterId + ":" + state.StreakBonusDay;
            if (state.StreakBonusDay == null)
            {
                return false;
            }

            // Clearing the day leaves at most one pending bonus. ReturnStreakBonus can put it
            // back.
            state.StreakBonusDay = null;
            Store.Changed();
            return true;
        }
    }

    public void ReturnStreakBonus(string characterId, string reference)
    {
        lock (Store.Lock)
        {
            // Restores the day from the text after the last colon of a reference built by
            // TakeStreakBonus.
            Store.Character(characterId).StreakBonusDay = reference.Substring(reference.LastIndexOf(':') + 1);
            Store.Changed();
        }
    }

    public void Unclaim(string characterId, string missionId, DateTime nowUtc)
    {
        // Matches any mission with this id, enabled or not, unlike CheckClaim.
        var mission = Configuration.Missions.FirstOrDefault(m => m.Id == missionId);
        if (mission == null)
        {
            return;
        }

        lock (Store.Lock)
        {
            var state = Store.Character(characterId);
            RollPeriods(state, nowUtc);
            var progress = ProgressOf(state, mission, false);
            if (progress != null)
            {
                progress.Claimed = false;
                Store.Changed();
            }
        }
    }

    /// <summary>
    /// Returns null when nothing is due. Otherwise the grant is already counted in OnlineCoinsToday
    /// and EarnedToday.
    /// </summary>
    public CoinGrant AddOnlineTime(string loginName, int seconds, bool autoPlay, DateTime nowUtc)
    {
        var settings = Configuration.OnlineTime;
        if (!settings.Enabled || seconds <= 0)
        {
            return null;
        }

        lock (Store.Lock)
        {
            var account = AccountToday(loginName, nowUtc);
            // With AutoPlayCountsHalf set, auto-play time counts half, by integer division: 7
            // seconds add 3.
            account.OnlineSecondsToday += autoPlay && settings.AutoPlayCountsHalf ? seconds / 2 : seconds;
            Store.Changed();

            // Only whole hours beyond those already paid today pay out. Example: 3,500 seconds
            // plus 200 gives 3,700, which is 1 hour against 0 paid, so 1 new hour is paid.
            int hours = account.OnlineSecondsToday / 3600;
            if (hours <= account.OnlineHoursPaidToday)
            {
                return null;
            }

            int newHours = hours - account.OnlineHoursPaidToday;
            // The paid-hours mark moves even when the caps below cut the coins to zero, so those
            // hours are never paid later.
            account.OnlineHoursPaidToday = hours;
            // Multiplies in long and clamps to int.MaxValue before applying the online-time cap
            // and then the shared daily cap.
            int coins = (int)Math.Min((long)newHours * settings.CoinsPerHour, int.MaxValue);
            coins = Math.Min(coins, Math.Max(0, settings.DailyCap - account.OnlineCoinsToday));
            coins = Math.Min(coins, RoomToday(account));
            if (coins <= 0)
            {
                return null;
            }

            account.OnlineCoinsToday += coins;
            account.EarnedToday += coins;
            string day = Clock.DayKey(nowUtc);
            // The reference includes the day and hour count, so each paid hour has its own
            // reference.
            return new CoinGrant(loginName, settings.CoinType, coins, $"Online time: hour {hours} of {day}", $"online:{loginName}:{day}:{hours}");
        }
    }

    /// <summary>
    /// Returns true and counts the amount when it fits under today's cap. Otherwise it queues the
    /// grant in Owed, at most once per reference, and returns false.
    /// </summary>
    public bool ReserveOrOwe(CoinGrant grant, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            var account = AccountToday(grant.LoginName, nowUtc);
            Store.Changed();
            if (Fits(account, grant.Amount))
            {
                account.EarnedToday += grant.Amount;
                return true;
            }

            if (account.Owed.All(o => o.Reference != grant.Reference))
            {
                account.Owed.Add(new OwedCoinsState
                {
                    Reference = grant.Reference,
                    Reason = grant.Reason,
                    Amount = grant.Amount,
                    CoinType = grant.CoinType,
                });
            }

            return false;
        }
    }

    /// <summary>
    /// AccountToday resets EarnedToday on a new day, so owed grants are paid on later days, oldest
    /// first.
    /// </summary>
    public IReadOnlyList<CoinGrant> TakeOwed(string loginName, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            var account = AccountToday(loginName, nowUtc);
            if (account.Owed.Count == 0)
            {
                return Array.Empty<CoinGrant>();
            }

            var grants = new List<CoinGrant>();
            // Iterates a copy so entries can be removed from Owed inside the loop.
            foreach (var owed in account.Owed.ToList())
            {
                if (!Fits(account, owed.Amount))
                {
                    // Stops at the first grant that doesn't fit, keeping the queue in order rather
                    // than paying smaller later ones first.
                    break;
                }

                account.EarnedToday += owed.Amount;
                account.Owed.Remove(owed);
                grants.Add(new CoinGrant(loginName, owed.CoinType, owed.Amount, owed.Reason, owed.Reference));
            }

            if (grants.Count > 0)
            {
                Store.Changed();
            }

            return grants;
        }
    }

    /// <summary>
    /// Allows one claim per day key. The day count restarts when the month key changes, and the
    /// grant amount is not added to EarnedToday here.
    /// </summary>
    public MissionClaimResult ClaimCalendar(string loginName, DateTime nowUtc, out CoinGrant grant)
    {
        grant = null;
        var settings = Configuration.LoginCalendar;
        if (!settings.Enabled)
        {
            return MissionClaimResult.Disabled;
        }

        lock (Store.Lock)
        {
            var account = AccountToday(loginName, nowUtc);
            string day = Clock.DayKey(nowUtc);
            if (account.CalendarLastDay == day)
            {
                return MissionClaimResult.AlreadyClaimed;
            }

            string month = Clock.MonthKey(nowUtc);
            if (account.CalendarMonth != month)
            {
                account.CalendarMonth = month;
                account.CalendarDays = 0;
            }

            account.CalendarDays++;
            account.CalendarLastDay = day;
            Store.Changed();

            // Example: the third claimed day in a month pays CoinsOf(3), with a reference ending
            // in the month and 3.
            int coins = settings.CoinsOf(account.CalendarDays);
            grant = new CoinGrant(loginName, settings.CoinType, coins, $"Login calendar: day {account.CalendarDays} of {month}", $"calendar:{loginName}:{month}:{account.CalendarDays}");
            return MissionClaimResult.Ok;
        }
    }

    public (int, bool) GetCalendar(string loginName, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            // Reads the account directly instead of through AccountToday, so this read does not
            // reset the day counters.
            var account = Store.Account(loginName);
            return (account.CalendarMonth == Clock.MonthKey(nowUtc) ? account.CalendarDays : 0,
                account.CalendarLastDay == Clock.DayKey(nowUtc));
        }
    }

    /// <summary>
    /// Returns coins earned today, online coins today, online minutes today (seconds / 60) and the
    /// total still owed.
    /// </summary>
    public (int, int, int, int) GetEarnedToday(string loginName, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            var account = AccountToday(loginName, nowUtc);
            return (account.EarnedToday, account.OnlineCoinsToday, account.OnlineSecondsToday / 60, account.Owed.Sum(o => o.Amount));
        }
    }

    /// <summary>
    /// Pays each configured level at or below the current one with positive coins, in ascending
    /// order and once per character. Resets are paid from the last rewarded reset onward.
    /// </summary>
    public IReadOnlyList<CoinGrant> TakeMilestones(string characterId, string loginName, string characterName, int level, int resets)
    {
        var settings = Configuration.Milestones;
        if (!settings.Enabled)
        {
            return Array.Empty<CoinGrant>();
        }

        lock (Store.Lock)
        {
            var state = Store.Character(characterId);
            var grants = new List<CoinGrant>();
            foreach (var milestone in settings.Levels.Where(m => m.Level <= level && m.Coins > 0).OrderBy(m => m.Level))
            {
                if (!state.MilestonesRewarded.Contains(milestone.Level))
                {
                    state.MilestonesRewarded.Add(milestone.Level);
                    grants.Add(new CoinGrant(loginName, settings.CoinType, milestone.Coins, $"Level {milestone.Level} reached by {characterName}", $"milestone:{characterId}:level:{milestone.Level}"));
                }
            }

            // A negative value marks a character seen for the first time. Its current resets
            // become the baseline and are not paid. Example: first seen at 4 resets pays nothing;
            // a later call at 6 pays resets 5 and 6.
            if (state.ResetsRewarded < 0)
            {
                state.ResetsRewarded = resets;
            }

            for (int reset = state.ResetsRewarded + 1; reset <= resets; reset++)
            {
                if (settings.CoinsPerReset > 0)
                {
                    grants.Add(new CoinGrant(loginName, settings.CoinType, settings.CoinsPerReset, $"Reset {reset} of {characterName}", $"milestone:{characterId}:reset:{reset}"));
                }
            }

            // Moves the baseline only forward, including when CoinsPerReset is 0, so those resets
            // are never paid afterwards.
            if (resets > state.ResetsRewarded)
            {
                state.ResetsRewarded = resets;
            }

            Store.Changed();
            return grants;
        }
    }

    /// <summary>
    /// Creates the code on first request and keeps it for that account afterwards.
    /// </summary>
    public string InviteCodeOf(string loginName)
    {
        lock (Store.Lock)
        {
            var account = Store.Account(loginName);
            if (account.InviteCode == null)
            {
                string code;
                do
                {
                    code = string.Create(6, 0, (span, _) =>
                    {
                        for (int i = 0; i < span.Length; i++)
                        {
                            span[i] = InviteCodeAlphabet[RandomNumberGenerator.GetInt32(InviteCodeAlphabet.Length)];
                        }
                    });
                }
                while (Store.FindByInviteCode(code) != null);

                account.InviteCode = code;
                Store.Changed();
            }

            return account.InviteCode;
        }
    }

    /// <summary>
    /// The checks run in a fixed order: disabled, unknown inviter, self-invite ignoring case,
    /// already invited, level already at RequiredLevel, then same address.
    /// </summary>
    public InviteResult RegisterInvite(string loginName, string inviterLoginName, string address, int highestLevel)
    {
        var settings = Configuration.Invite;
        if (!settings.Enabled)
        {
            return InviteResult.Disabled;
        }

        if (inviterLoginName == null)
        {
            return InviteResult.NotFound;
        }

        if (string.Equals(loginName, inviterLoginName, StringComparison.OrdinalIgnoreCase))
        {
            return InviteResult.Self;
        }

        lock (Store.Lock)
        {
            var account = Store.Account(loginName);
            if (account.InvitedBy != null)
            {
                return InviteResult.AlreadyInvited;
            }

            if (highestLevel >= settings.RequiredLevel)
            {
                return InviteResult.TooLate;
            }

            var inviter = Store.Account(inviterLoginName);
            // When no address is given, the invited account's last recorded address is used for
            // the comparison.
            if (settings.RefuseSameAddress && IsSameAddress(address ?? account.LastAddress, inviter.LastAddress))
            {
                return InviteResult.SameAddress;
            }

            account.InvitedBy = inviterLoginName;
            Store.Changed();
            return InviteResult.Ok;
        }
    }

    /// <summary>
    /// Pays once per invited account, when it reaches RequiredLevel. Either grant is left out when
    /// its coin setting is 0.
    /// </summary>
    public IReadOnlyList<CoinGrant> TakeInviteRewards(string loginName, int level)
    {
        var settings = Configuration.Invite;
        if (!settings.Enabled || level < settings.RequiredLevel)
        {
            return Array.Empty<CoinGrant>();
        }

        lock (Store.Lock)
        {
            var account = Store.Account(loginName);
            string inviterName = account.InvitedBy;
            if (inviterName == null || account.InviteRewarded)
            {
                return Array.Empty<CoinGrant>();
            }

            // Marked rewarded before the address check, so a pair refused for a shared address is
            // settled without payout and never tried again.
            account.InviteRewarded = true;
            Store.Changed();

            var inviter = Store.Account(inviterName);
            if (settings.RefuseSameAddress && IsSameAddress(account.LastAddress, inviter.LastAddress))
            {
                return Array.Empty<CoinGrant>();
            }

            var grants = new List<CoinGrant>();
            if (settings.InviterCoins > 0)
            {
                grants.Add(new CoinGrant(inviterName, settings.CoinType, settings.InviterCoins, $"Invited {loginName}, who reached level {settings.RequiredLevel}", "invite:" + inviterName + ":" + loginName));
            }

            if (settings.InvitedCoins > 0)
            {
                grants.Add(new CoinGrant(loginName, settings.CoinType, settings.InvitedCoins, $"Invited by {inviterName}, reached level {settings.RequiredLevel}", "invited:" + loginName));
            }

            return grants;
        }
    }

    /// <summary>
    /// Blank addresses are ignored, and the store is marked changed only when the address differs.
    /// </summary>
    public void SetAddress(string loginName, string address)
    {
        if (string.IsNullOrWhiteSpace(address))
        {
            return;
        }

        lock (Store.Lock)
        {
            var account = Store.Account(loginName);
            if (account.LastAddress != address)
            {
                account.LastAddress = address;
                Store.Changed();
            }
        }
    }

    internal static bool IsSameAddress(string first, string second)
    {
        if (string.IsNullOrWhiteSpace(first) || string.IsNullOrWhiteSpace(second)
            || !string.Equals(first, second, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        return !IPAddress.TryParse(first, out var parsed) || !IPAddress.IsLoopback(parsed);
    }

    /// <summary>
    /// When nothing was earned today, any amount fits, even one above the cap. Otherwise the sum,
    /// taken in long, must stay at or below EarnedDailyCap. Example: cap 300 with 280 earned
    /// refuses 30, and with 0 earned accepts 500.
    /// </summary>
    private bool Fits(MissionAccountState account, int amount)
    {
        return account.EarnedToday == 0 || (long)account.EarnedToday + amount <= Configuration.EarnedDailyCap;
    }

    private int RoomToday(MissionAccountState account)
    {
        // Remaining room under today's cap, never negative.
        return Math.Max(0, Configuration.EarnedDailyCap - account.EarnedToday);
    }

    /// <summary>
    /// On a new day key, resets the day counters. Owed grants and calendar fields are kept.
    /// </summary>
    private MissionAccountState AccountToday(string loginName, DateTime nowUtc)
    {
        var account = Store.Account(loginName);
        string day = Clock.DayKey(nowUtc);
        if (account.DayKey != day)
        {
            account.DayKey = day;
            account.EarnedToday = 0;
            account.OnlineSecondsToday = 0;
            account.OnlineHoursPaidToday = 0;
            account.OnlineCoinsToday = 0;
            Store.Changed();
        }

        return account;
    }

    /// <summary>
    /// A new day or week clears that period's progress, including claimed flags.
    /// </summary>
    private void RollPeriods(MissionCharacterState state, DateTime nowUtc)
    {
        string day = Clock.DayKey(nowUtc);
        if (state.DailyKey != day)
        {
            state.DailyKey = day;
            state.Daily.Clear();
            Store.Changed();
        }

        string week = Clock.WeekKey(nowUtc);
        if (state.WeeklyKey != week)
        {
            state.WeeklyKey = week;
            state.Weekly.Clear();
            Store.Changed();
        }
    }

    /// <summary>
    /// Progress lives in separate daily and weekly maps keyed by mission id. It returns null when
    /// the entry is missing and create is false.
    /// </summary>
    private MissionProgressState ProgressOf(MissionCharacterState state, MissionDefinition mission, bool create)
    {
        var progressById = mission.Period == MissionPeriod.Daily ? state.Daily : state.Weekly;
        if (!progressById.TryGetValue(mission.Id, out var progress) && create)
        {
            progress = new MissionProgressState();
            progressById[mission.Id] = progress;
        }

        return progress;
    }

    private void UpdateStreak(MissionCharacterState state, DateTime nowUtc)
    {
        int required = StreakRequired;
        if (required <= 0)
        {
            return;
        }

        // Counts enabled daily missions that reached their target, whether claimed or not.
        int done = Configuration.Enabled(MissionPeriod.Daily)
            .Count(m => state.Daily.TryGetValue(m.Id, out var progress) && progress.Value >= Math.Max(1, m.Target));
        DateOnly today = Clock.Day(nowUtc);
        DateOnly? lastDay = MissionClock.Parse(state.StreakLastDay);
        // Today counts once. Later completions on the same day return here.
        if (done < required || lastDay == today)
        {
            return;
        }

        // The streak continues from a last day of yesterday, and otherwise restarts at 1.
        state.StreakCount = lastDay == today.AddDays(-1) ? state.StreakCount + 1 : 1;
        state.StreakLastDay = MissionClock.Key(today);
        // The bonus interval is at least 2. Example: StreakBonusDay 7 marks a bonus at counts 7,
        // 14 and 21.
        int bonusEvery = Math.Max(2, Configuration.StreakBonusDay);
        if (state.StreakCount % bonusEvery == 0 && !Configuration.StreakBonus.IsEmpty)
        {
            // Overwrites a bonus not yet taken. No bonus is recorded when StreakBonus pays
            // nothing.
            state.StreakBonusDay = state.StreakLastDay;
        }

        Store.Changed();
    }
}
