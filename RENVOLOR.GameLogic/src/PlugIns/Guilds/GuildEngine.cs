using System.Globalization;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.Guilds;

/// <summary>
/// The guild engine: guild levels and XP, the daily XP cap per member, the weekly ladder with its
/// pending and paid weeks, owed ladder rewards and the most recent Castle Siege results.
/// All state lives in the <see cref="GuildStore"/> and is accessed under its lock.
/// </summary>
public sealed class GuildEngine
{
    /// <summary>Number of ladder ranks recorded when a week is closed.</summary>
    public const int KeptRanks = 10;

    /// <summary>Castle Siege results kept on the records page.</summary>
    public const int KeptSieges = 20;

    public GuildEngine(GuildsConfiguration configuration, GuildStore store)
    {
        Configuration = configuration;
        Store = store;
        // Roll derives its day and week keys from this clock in the configured time zone.
        Clock = new MissionClock(configuration.TimeZone, 0);
    }

    public GuildsConfiguration Configuration { get; }

    public GuildStore Store { get; }

    /// <summary>The day and week boundaries of the guild system.</summary>
    public MissionClock Clock { get; }

    /// <summary>The configured guild levels, lowest first, level 1 included.</summary>
    public IReadOnlyList<GuildLevelDefinition> Levels =>
        Configuration.Levels
                     .Where(l => l.Level >= 1)
                     .OrderBy(l => l.Level)
                     .ToList();

    /// <summary>
    /// The coin grant of one member for a ladder line of a closed week, or <c>null</c> if the
    /// reward pays nothing to that member. The guild master receives the master bonus on top.
    /// </summary>
    public static CoinGrant? LadderGrant(string week, GuildLadderLine line, GuildLadderReward reward, Guid memberId, string memberName, string login, bool isMaster)
    {
        // The master gets the member share plus the bonus. For example, 100 per member and a 50
        // bonus gives the master 150. A zero or negative total yields no grant.
        var coins = reward.CoinsPerMember + (isMaster ? reward.MasterBonusCoins : 0);
        if (coins <= 0)
        {
            return null;
        }

        return new CoinGrant(
            login,
            reward.CoinType,
            coins,
            string.Create(CultureInfo.InvariantCulture, $"Guild ladder, week of {week}: rank {line.Rank} ({line.Name}, {memberName})"),
            LadderReference(week, line.GuildId, memberId));
    }

    /// <summary>The unique reference of one member's ladder payment of one week.</summary>
    public static string LadderReference(string week, Guid guildId, Guid memberId) =>
        $"renvolor-guild-week:{week}:{guildId:N}:{memberId:N}";

    /// <summary>The highest configured level reached with the given XP, at least 1.</summary>
    public int LevelOf(long xp)
    {
        // The level starts at 1, so XP below every threshold, or no levels at all, gives 1. Every
        // level is checked rather than stopping early. With thresholds 1:0, 2:1000 and 3:5000,
        // 4999 XP gives level 2.
        var level = 1;
        foreach (var definition in Levels)
        {
            if (xp >= definition.Xp)
            {
                level = Math.Max(level, definition.Level);
            }
        }

        return level;
    }

    public GuildLevelDefinition? Level(int level) =>
        Levels.FirstOrDefault(l => l.Level == level);

    public GuildLevelDefinition? NextLevel(int level) =>
        Levels.FirstOrDefault(l => l.Level > level);

    /// <summary>The level definition whose buff applies, or <c>null</c> if buffs are off or the level has none.</summary>
    public GuildLevelDefinition? BuffOf(int level)
    {
        if (Configuration.BuffsEnabled)
        {
            var definition = Level(level);
            if (definition is not null && definition.HasBuff)
            {
                return definition;
            }
        }

        return null;
    }

    /// <summary>The XP a source grants, multiplied by <paramref name="times"/> and rounded down.</summary>
    public int XpFor(GuildXpSource source, double times = 1d)
    {
        var setting = Configuration.Source(source);
        if (!setting.Enabled || setting.Xp <= 0 || times <= 0d)
        {
            return 0;
        }

        // The product is floored, then capped at int.MaxValue. For example, 15 XP times 1.5 gives
        // 22.
        return (int)Math.Min(int.MaxValue, Math.Floor(setting.Xp * times));
    }

    /// <summary>
    /// Adds XP to a guild and its weekly ladder score. Except for Castle Siege, the amount is
    /// limited by the daily cap per member when a character is given.
    /// </summary>
    public GuildXpResult AddXp(Guid guildId, string? guildName, string? characterId, string? memberName, GuildXpSource source, int amount, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            // Roll runs first. A new day then clears the counters before the cap check, and the XP
            // lands in the current week.
            Roll(nowUtc);
            var data = Store.Data;
            var guild = GuildLocked(guildId, guildName);
            var levelBefore = LevelOf(guild.Xp);
            // By this point GuildLocked has already created or renamed the guild, even when no XP
            // is added.
            if (amount <= 0)
            {
                return new GuildXpResult(0, levelBefore, levelBefore);
            }

            var dailyCap = Configuration.DailyCapPerMember;
            // Castle Siege and calls without a character skip the cap, and a cap of 0 or less
            // means no cap.
            if (source != GuildXpSource.CastleSiege && characterId is not null && dailyCap > 0)
            {
                data.Today.TryGetValue(characterId, out var earnedToday);
                // For example, with a cap of 500, 420 earned today and a request for 200, only 80
                // is granted and today's total becomes 500.
                amount = Math.Min(amount, Math.Max(0, dailyCap - earnedToday));
                if (amount <= 0)
                {
                    return new GuildXpResult(0, levelBefore, levelBefore);
                }

                data.Today[characterId] = earnedToday + amount;
            }

            guild.Xp += amount;
            guild.WeekXp += amount;
            guild.WeekUpdatedAtUtc = nowUtc;
            if (!string.IsNullOrEmpty(memberName))
            {
                guild.WeekMembers[memberName] = guild.WeekMembers.GetValueOrDefault(memberName) + amount;
            }

            // The level is recomputed from total XP, so a change to the level definitions takes
            // effect on the next gain.
            guild.Level = LevelOf(guild.Xp);
            if (guild.Level > levelBefore)
            {
                guild.LevelUpAtUtc = nowUtc;
            }

            Store.Changed();
            return new GuildXpResult(amount, levelBefore, guild.Level);
        }
    }

    /// <summary>The XP a character has earned for its guild today.</summary>
    public int Today(string characterId, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            Roll(nowUtc);
            return Store.Data.Today.GetValueOrDefault(characterId);
        }
    }

    /// <summary>A copy of a guild's progress, or <c>null</c> if the guild has none.</summary>
    public GuildProgress? Progress(Guid guildId, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            Roll(nowUtc);
            if (!Store.Data.Guilds.TryGetValue(guildId, out var progress))
            {
                return null;
            }

            var level = LevelOf(progress.Xp);
            // The engine returns a copy, with a new WeekMembers dictionary, so callers cannot
            // change stored state outside the lock.
            return new GuildProgress
            {
                Name = progress.Name,
                Xp = progress.Xp,
                Level = level,
                WeekXp = progress.WeekXp,
                WeekUpdatedAtUtc = progress.WeekUpdatedAtUtc,
                WeekMembers = new Dictionary<string, long>(progress.WeekMembers, StringComparer.Ordinal),
                LevelUpAtUtc = progress.LevelUpAtUtc,
            };
        }
    }

    /// <summary>All guilds, highest total XP first, then by name.</summary>
    public List<(Guid GuildId, GuildProgress Progress)> AllGuilds(DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            Roll(nowUtc);
            return Store.Data.Guilds
                .Select(g => (g.Key, g.Value))
                .OrderByDescending(g => g.Value.Xp)
                .ThenBy(g => g.Value.Name, StringComparer.Ordinal)
                .ToList();
        }
    }

    /// <summary>The current week's ladder.</summary>
    public List<GuildLadderEntry> Ladder(DateTime nowUtc, int count = 10)
    {
        lock (Store.Lock)
        {
            Roll(nowUtc);
            return LadderLocked(Store.Data, count);
        }
    }

    /// <summary>The guild's rank on the current week's ladder, or 0 if it is not ranked.</summary>
    public int RankOf(Guid guildId, DateTime nowUtc) =>
        Ladder(nowUtc, int.MaxValue).FirstOrDefault(e => e.GuildId == guildId)?.Rank ?? 0;

    /// <summary>
    /// The configured ladder reward for a rank, or <c>null</c> if the ladder is off, the points are
    /// below the minimum or no reward covers the rank.
    /// </summary>
    public GuildLadderReward? RewardOf(int rank, long points)
    {
        // The minimum is at least 1, so a week with no points is never rewarded. A RankTo below
        // RankFrom covers RankFrom only. When ranges overlap, the first matching reward wins.
        if (!Configuration.LadderEnabled || points < Math.Max(1, Configuration.LadderMinimumXp))
        {
            return null;
        }

        return Configuration.LadderRewards.FirstOrDefault(r => rank >= r.RankFrom && rank <= Math.Max(r.RankFrom, r.RankTo));
    }

    /// <summary>Grants the Castle Siege XP and ladder bonus to the winning guild and records the result.</summary>
    public GuildXpResult RecordCastleSiege(Guid guildId, string guildName, DateTime nowUtc)
    {
        // There is no character, so the daily cap does not apply. The ladder bonus below raises
        // only WeekXp, not total XP, level or WeekMembers.
        var result = AddXp(guildId, guildName, null, null, GuildXpSource.CastleSiege, XpFor(GuildXpSource.CastleSiege), nowUtc);
        lock (Store.Lock)
        {
            var data = Store.Data;
            var guild = GuildLocked(guildId, guildName);
            if (Configuration.CastleSiegeLadderBonus > 0)
            {
                guild.WeekXp += Configuration.CastleSiegeLadderBonus;
                guild.WeekUpdatedAtUtc = nowUtc;
            }

            // The newest result goes first, and the list is trimmed to KeptSieges entries.
            data.Sieges.Insert(0, new GuildSiegeResult { AtUtc = nowUtc, GuildId = guildId, Name = guild.Name });
            if (data.Sieges.Count > KeptSieges)
            {
                data.Sieges.RemoveRange(KeptSieges, data.Sieges.Count - KeptSieges);
            }

            Store.Changed();
        }

        return result;
    }

    public List<GuildSiegeResult> Sieges()
    {
        lock (Store.Lock)
        {
            return Store.Data.Sieges.ToList();
        }
    }

    public GuildWeekResult? LastWeek(DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            Roll(nowUtc);
            return Store.Data.LastWeek;
        }
    }

    /// <summary>The closed weeks which are not paid yet.</summary>
    public List<GuildWeekResult> TakeUnpaidWeeks(DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            Roll(nowUtc);
            // The list is new, but its week objects are the stored ones, so NotePaid and MarkPaid
            // act on stored state.
            return Store.Data.PendingWeeks.Where(w => !Store.Data.PaidWeeks.Contains(w.Week)).ToList();
        }
    }

    /// <summary>Records a payment reference of a week; <c>false</c> if it was already recorded.</summary>
    public bool NotePaid(GuildWeekResult week, string reference)
    {
        lock (Store.Lock)
        {
            if (week.PaidReferences.Contains(reference))
            {
                return false;
            }

            week.PaidReferences.Add(reference);
            Store.Changed();
            return true;
        }
    }

    /// <summary>Marks a week as paid and removes it from the pending weeks.</summary>
    public void MarkPaid(GuildWeekResult week)
    {
        lock (Store.Lock)
        {
            var data = Store.Data;
            if (!data.PaidWeeks.Contains(week.Week))
            {
                data.PaidWeeks.Add(week.Week);
                // Only the latest 60 paid week keys are kept, and the oldest is dropped first.
                if (data.PaidWeeks.Count > 60)
                {
                    data.PaidWeeks.RemoveAt(0);
                }
            }

            data.PendingWeeks.RemoveAll(w => w.Week == week.Week);
            // LastWeek is replaced only by a week whose key sorts ordinally at or after the
            // current one.
            if (data.LastWeek is null || string.CompareOrdinal(data.LastWeek.Week, week.Week) <= 0)
            {
                data.LastWeek = week;
            }

            Store.Changed();
        }
    }

    /// <summary>Adds an owed reward of a character; <c>false</c> if its reference is already owed.</summary>
    public bool AddOwed(string characterId, GuildOwedReward reward)
    {
        lock (Store.Lock)
        {
            var data = Store.Data;
            if (!data.Owed.TryGetValue(characterId, out var rewards))
            {
                rewards = new List<GuildOwedReward>();
                data.Owed[characterId] = rewards;
            }

            // A duplicate reference is ignored, so ReturnOwed and repeated grants cannot owe a
            // reward twice.
            if (rewards.Any(r => r.Reference == reward.Reference))
            {
                return false;
            }

            rewards.Add(reward);
            Store.Changed();
            return true;
        }
    }

    public List<GuildOwedReward> Owed(string characterId)
    {
        lock (Store.Lock)
        {
            return Store.Data.Owed.TryGetValue(characterId, out var rewards) ? rewards.ToList() : new List<GuildOwedReward>();
        }
    }

    /// <summary>Removes and returns all owed rewards of a character.</summary>
    public List<GuildOwedReward> TakeOwed(string characterId)
    {
        lock (Store.Lock)
        {
            // The whole list leaves the store. Anything the caller fails to deliver must come back
            // through ReturnOwed.
            if (!Store.Data.Owed.Remove(characterId, out var rewards))
            {
                return new List<GuildOwedReward>();
            }

            Store.Changed();
            return rewards;
        }
    }

    /// <summary>Puts rewards back which could not be delivered.</summary>
    public void ReturnOwed(string characterId, IEnumerable<GuildOwedReward> rewards)
    {
        // Each reward goes through AddOwed, so a reference owed again in the meantime is not
        // duplicated.
        foreach (var reward in rewards)
        {
            AddOwed(characterId, reward);
        }
    }

    /// <summary>
    /// Advances the day and week. A new day clears the daily XP per member; a new week closes the
    /// previous one into a pending week result with its ladder and resets the weekly scores.
    /// </summary>
    public void Roll(DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            var data = Store.Data;
            var dayKey = Clock.DayKey(nowUtc);
            // The day is checked before the week, so daily counters clear even when the week is
            // unchanged.
            if (data.DayKey != dayKey)
            {
                data.DayKey = dayKey;
                data.Today.Clear();
                Store.Changed();
            }

            var weekKey = Clock.WeekKey(nowUtc);
            if (data.WeekKey == weekKey)
            {
                return;
            }

            // A week with no recorded key, or one already pending or paid, is not closed again.
            if (data.WeekKey.Length > 0
                && !data.PaidWeeks.Contains(data.WeekKey)
                && data.PendingWeeks.All(w => w.Week != data.WeekKey))
            {
                var result = new GuildWeekResult { Week = data.WeekKey };
                // Only the top KeptRanks guilds with positive week XP are recorded.
                foreach (var entry in LadderLocked(data, KeptRanks))
                {
                    // The reward is fixed from the configuration at closing time, and later
                    // configuration changes do not alter it.
                    var reward = RewardOf(entry.Rank, entry.Progress.WeekXp);
                    result.Lines.Add(new GuildLadderLine
                    {
                        Rank = entry.Rank,
                        GuildId = entry.GuildId,
                        Name = entry.Progress.Name,
                        Xp = entry.Progress.WeekXp,
                        CoinsPerMember = reward?.CoinsPerMember ?? 0,
                        CoinType = reward?.CoinType ?? default,
                    });
                }

                data.PendingWeeks.Add(result);
                data.LastWeek = result;
            }

            // The jump goes straight to the current week, so weeks skipped between two calls get
            // no result of their own.
            data.WeekKey = weekKey;
            foreach (var guild in data.Guilds.Values)
            {
                guild.WeekXp = 0L;
                guild.WeekMembers.Clear();
            }

            Store.Changed();
        }
    }

    /// <summary>
    /// The caller must hold Store.Lock. Ties go to the guild that reached its score earlier, then
    /// to the lower guild id, so ranks are stable.
    /// </summary>
    private static List<GuildLadderEntry> LadderLocked(GuildStoreData data, int count) =>
        data.Guilds
            .Where(g => g.Value.WeekXp > 0L)
            .OrderByDescending(g => g.Value.WeekXp)
            .ThenBy(g => g.Value.WeekUpdatedAtUtc)
            .ThenBy(g => g.Key)
            .Take(count)
            .Select((g, index) => new GuildLadderEntry(index + 1, g.Key, g.Value))
            .ToList();

    /// <summary>
    /// The caller must hold Store.Lock. A null or empty name never overwrites a stored one, and a
    /// new guild without a name gets an empty name.
    /// </summary>
    private GuildProgress GuildLocked(Guid guildId, string? guildName)
    {
        var data = Store.Data;
        if (!data.Guilds.TryGetValue(guildId, out var guild))
        {
            guild = new GuildProgress { Name = guildName ?? string.Empty };
            data.Guilds[guildId] = guild;
            Store.Changed();
        }
        else if (!string.IsNullOrEmpty(guildName) && guild.Name != guildName)
        {
            guild.Name = guildName;
            Store.Changed();
        }

        return guild;
    }
}
