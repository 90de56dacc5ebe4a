/*
 * Builds the JSON payloads that guild screens read from the engine's state. WriteState makes one
 * character's view: its guild's level, XP, weekly share, daily usage, buff, top ladder lines and
 * unpaid rewards, plus an optional event. WritePublic makes the shared view: the level table, XP
 * sources, rewards, a filtered ladder, the finished week's results, guild list and sieges. Both
 * take the engine and a UTC time, and send timestamps as Unix milliseconds through ToMs. Both
 * serialize with the shared Options.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Guilds;

public static class GuildStateWriter
{
    /// <summary>
    /// Null members are left out of the JSON, so optional parts such as promotion, event, finished
    /// or more simply disappear. Enums are written by name instead of by number.
    /// </summary>
    static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() }
    };

    /// <summary>
    /// Caps the ladder that WriteState sends to this many lines.
    /// </summary>
    public const int ClientLadderLines = 5;

    /// <summary>
    /// A null guild still yields a full payload: level falls back to 1, and xp, rank and yours fall
    /// back to 0. The ladder, rewards and owed entries are still filled in.
    /// </summary>
    public static string WriteState(GuildEngine engine, GuildKey? guild, string characterId, string memberName, DateTime nowUtc, GuildStateEvent? stateEvent)
    {
        var c = engine.Configuration;
        // Progress is looked up only for a real guild, so every later community access uses null
        // propagation.
        var community = guild is null ? null : engine.Progress(guild.GuildId, nowUtc);
        var level = community?.Level ?? 1;
        var definition = engine.Level(level);
        var next = engine.NextLevel(level);
        var buffed = engine.BuffOf(level);
        // A promotion is offered only when a next level exists, carries a buff, and buffs are
        // turned on.
        var promotion = next is not null && next.HasBuff && c.BuffsEnabled ? next : null;

        return JsonSerializer.Serialize(new
        {
            v = 1,
            serverTime = ToMs(nowUtc),
            guild = guild is not null,
            name = guild?.Name,
            level,
            levelMax = engine.Levels.Count == 0 ? 1 : engine.Levels.Max(l => l.Level),
            xp = community?.Xp ?? 0,
            nextXp = definition?.Xp ?? 0,
            nextLevelXp = next?.Xp,
            week = community?.WeekXp ?? 0,
            rank = guild is null ? 0 : engine.RankOf(guild.GuildId, nowUtc),
            yours = community?.WeekMembers.GetValueOrDefault(memberName) ?? 0,
            dailyUsed = engine.Today(characterId, nowUtc),
            dailyLimit = c.DailyCapPerMember,
            weekEnds = ToMs(engine.Clock.NextWeekStart(nowUtc)),
            buffName = c.BuffNameEn,
            buffLabel = string.IsNullOrWhiteSpace(c.BuffNameVi) ? c.BuffNameEn : c.BuffNameVi,
            buff = buffed is null ? null : Buff(buffed),
            promotion = promotion is null ? null : new
            {
                level = promotion.Level,
                experiencePercent = promotion.ExperiencePercent,
                zenPercent = promotion.ZenPercent,
                defense = promotion.Defense
            },
            ladderEnabled = c.LadderEnabled,
            ladder = engine.Ladder(nowUtc, ClientLadderLines).Select(e => new
            {
                rank = e.Rank,
                name = e.Progress.Name,
                week = e.Progress.WeekXp,
                level = engine.LevelOf(e.Progress.Xp)
            }),
            rewards = c.LadderEnabled
                ? c.LadderRewards.OrderBy(r => r.RankFrom).Select(Reward)
                : Array.Empty<object>(),
            owed = engine.Owed(characterId).Select(o => new
            {
                week = o.Week,
                rank = o.Rank,
                reward = new { zen = o.Reward.Zen, items = o.Reward.Items.Select(Item) }
            }),
            @event = stateEvent is null ? null : new
            {
                type = stateEvent.Type,
                result = stateEvent.Result,
                level = stateEvent.Level,
                rank = stateEvent.Rank,
                coins = stateEvent.Coins,
                week = stateEvent.Week,
                inGame = stateEvent.InGame
            }
        }, Options);
    }

    /// <param name="existing">When given, only the guilds it contains are listed, each with its count.</param>
    /// <param name="itemName">Display name for an item, e.g. "Long Sword [15]". When null a reward item
    /// carries no name.</param>
    public static string WritePublic(
        GuildEngine engine,
        DateTime nowUtc,
        IReadOnlyDictionary<Guid, int>? existing,
        Func<short, short, string?>? itemName = null)
    {
        // With no filter dictionary every guild passes. Otherwise only the dictionary's keys pass.
        bool Here(Guid id) => existing is null || existing.ContainsKey(id);
        // Returns null when there is no filter, so the serializer leaves out "more".
        int? More(Guid id) => existing is not null && existing.TryGetValue(id, out var c) ? c : null;
        var c = engine.Configuration;
        // May be null, and then "finished" is left out.
        var week = engine.LastWeek(nowUtc);

        // The ladder is read in full, filtered, cut to 10, and then renumbered by position.
        // Example: if only the guilds ranked 2, 5 and 9 pass the filter, they are sent as ranks 1,
        // 2 and 3. The guild list is cut to 50 after filtering. Only XP sources with a positive
        // award are listed.
        return JsonSerializer.Serialize(new
        {
            v = 1,
            serverTime = ToMs(nowUtc),
            open = true,
            weekEnds = ToMs(engine.Clock.NextWeekStart(nowUtc)),
            dailyLimit = c.DailyCapPerMember,
            buffsEnabled = c.BuffsEnabled,
            buffName = c.BuffNameEn,
            buffLabel = string.IsNullOrWhiteSpace(c.BuffNameVi) ? c.BuffNameEn : c.BuffNameVi,
            levels = engine.Levels.Select(l => new
            {
                level = l.Level,
                xp = l.Xp,
                experiencePercent = l.ExperiencePercent,
                zenPercent = l.ZenPercent,
                defense = l.Defense
            }),
            sources = Enum.GetValues<GuildXpSource>()
                .Where(s => engine.XpFor(s) > 0)
                .Select(s => new { source = s, award = engine.XpFor(s) }),
            onlineMinutes = c.OnlineMinutes,
            castleSiegeLadderBonus = c.CastleSiegeLadderBonus,
            ladderEnabled = c.LadderEnabled,
            minimum = c.LadderMinimumXp,
            rewards = c.LadderEnabled
                ? c.LadderRewards.OrderBy(r => r.RankFrom).Select(r => Reward(r, itemName))
                : Array.Empty<object>(),
            ladder = engine.Ladder(nowUtc, int.MaxValue).Where(e => Here(e.GuildId)).Take(10).Select((e, i) => new
            {
                rank = i + 1,
                name = e.Progress.Name,
                xp = e.Progress.WeekXp,
                level = engine.LevelOf(e.Progress.Xp),
                more = More(e.GuildId)
            }),
            finished = week is null ? null : new
            {
                week = week.Week,
                lines = week.Lines.Select(l => new
                {
                    rank = l.Rank,
                    name = l.Name,
                    xp = l.Xp,
                    award = l.CoinsPerMember,
                    type = l.CoinType,
                    paid = l.PaidMembers
                })
            },
            guilds = engine.AllGuilds(nowUtc).Where(g => Here(g.GuildId)).Take(50).Select(g => new
            {
                name = g.Progress.Name,
                level = engine.LevelOf(g.Progress.Xp),
                xp = g.Progress.Xp,
                more = More(g.GuildId)
            }),
            sieges = engine.Sieges().Select(s => new { at = ToMs(s.AtUtc), society = s.Name })
        }, Options);
    }

    /// <summary>
    /// The buff block that WriteState sends for the guild's current level.
    /// </summary>
    static object Buff(GuildLevelDefinition level) =>
        new { level = level.Level, experiencePercent = level.ExperiencePercent, zenPercent = level.ZenPercent, defense = level.Defense };

    /// <summary>
    /// Used by WriteState, where items carry no display name.
    /// </summary>
    static object Reward(GuildLadderReward reward) => Reward(reward, null);

    /// <summary>
    /// rankTo is raised to at least rankFrom, so a reward with RankFrom 4 and RankTo 0 covers rank
    /// 4 alone. Items with a count of zero or less are dropped.
    /// </summary>
    static object Reward(GuildLadderReward reward, Func<short, short, string?>? itemName) => new
    {
        rankFrom = reward.RankFrom,
        rankTo = Math.Max(reward.RankFrom, reward.RankTo),
        coins = reward.CoinsPerMember,
        master = reward.MasterBonusCoins,
        type = reward.CoinType,
        zen = reward.ZenPerMember,
        items = reward.Items.Where(i => i.Count > 0).Select(i => Item(i, itemName))
    };

    /// <summary>
    /// Used for owed rewards, where items are not filtered by count and carry no name.
    /// </summary>
    static object Item(Missions.MissionItemReward item) => Item(item, null);

    /// <summary>
    /// The name comes from the caller's lookup on group and number. It is null without a lookup and
    /// then left out.
    /// </summary>
    static object Item(Missions.MissionItemReward item, Func<short, short, string?>? itemName) => new
    {
        group = item.Group,
        number = item.Number,
        level = item.Level,
        count = item.Count,
        name = itemName?.Invoke(item.Group, item.Number)
    };

    /// <summary>
    /// SpecifyKind relabels the value as UTC without converting it, so the caller must already pass
    /// UTC. Example: the Unix epoch plus one second gives 1000.
    /// </summary>
    static long ToMs(DateTime utc) => new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();
}
