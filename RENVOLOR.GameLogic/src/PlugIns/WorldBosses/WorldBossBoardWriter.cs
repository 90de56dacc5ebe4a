/*
 * Builds two JSON snapshots of world-boss state from the engine: a per-character board with the
 * caller's own damage, rank, owed rewards and weekly hunt points, and a public board with
 * schedules, reward tables, recent kills, announcements and weekly standings. Both walk the
 * configuration's enabled bosses, match each to its live state by boss id, and serialize anonymous
 * objects with one shared set of options. Every time goes out as Unix milliseconds through ToMs.
 * The public board rolls the week and reads announcements, last week and the siege guild under the
 * store lock before building its output.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// Turns the engine's state into the board's JSON: one board per character and one
/// public board without anything character-scoped.
/// </summary>
public static class WorldBossBoardWriter
{
    /// <summary>
    /// Camel-case names, enums written as their names, and null-valued properties left out
    /// entirely, so a boss with no live raid has no raid key at all rather than raid: null.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() }
    };

    /// <summary>Rows of the damage ranking the board carries.</summary>
    public const int TopLines = 5;

    /// <summary>The whole board, for one character. The ranking list is clipped to
    /// <see cref="TopLines"/>.</summary>
    public static string WriteBoard(
        WorldBossEngine engine, string characterId, DateTime nowUtc,
        Func<short, string> mapName, WorldBossBoardEvent boardEvent)
    {
        // Read once, so every boss row below is matched against the same list of alive states.
        var list = engine.AllAlive();
        var rows = engine.Configuration.EnabledBosses().Select(boss =>
        {
            // The first alive state with this boss id; when there is none, raid stays null and the
            // key is dropped from the JSON.
            WorldBossAliveState? a = list.FirstOrDefault(a => a.BossId == boss.Id);
            object? raid = null;
            if (a is not null)
            {
                var ranking = WorldBossEngine.Rank(a, boss.RankBy);
                // Floored at 1 so the share division never divides by zero when nobody has dealt
                // damage; with entries of 300 and 100 the total is 400, giving shares of 75.0 and
                // 25.0.
                var total = Math.Max(1, ranking.Sum(r => r.Entry.Damage));
                // When the character has no entry, the default element has a null Entry, so their
                // damage is written as 0 and their rank as 0.
                var mine = ranking.FirstOrDefault(r => r.Entry.CharacterId == characterId);
                // Health is maximum health minus all ranked damage, clamped at 0; for example,
                // 1000 maximum and 1200 damage gives 0. entryCount counts every ranked row, while
                // list keeps only the first TopLines.
                raid = new
                {
                    areaX1 = a.X, areaY1 = a.Y,
                    spawnTime = ToMs(a.SpawnedAtUtc),
                    timeToLive = ToMs(a.DespawnAtUtc),
                    maxHealth = a.MaximumHealth,
                    health = Math.Max(0L, a.MaximumHealth - ranking.Sum(r => r.Entry.Damage)),
                    entryCount = ranking.Count,
                    damage = mine.Entry?.Damage ?? 0L,
                    // 0 = not listed.
                    rank = mine.Entry is null ? 0 : mine.Rank,
                    list = ranking.Take(TopLines).Select(r => new
                    {
                        rank = r.Rank,
                        classname = r.Entry.Name,
                        damage = r.Entry.Damage,
                        // Percentage of the total damage, one decimal.
                        share = Math.Round(r.Entry.Damage * 100.0 / total, 1),
                    }).ToList(),
                };
            }
            // nextSpawn is dropped from the JSON when NextSpawn returns null.
            return new
            {
                bossId = boss.Id,
                nameEn = boss.NameEn,
                nameVi = boss.NameVi,
                mapNumber = boss.MapNumber,
                mapName = mapName(boss.MapNumber),
                nextSpawn = engine.NextSpawn(boss, nowUtc) is { } next ? ToMs(next) : (long?)null,
                raid,
            };
        }).ToList();

        // Weekly Boss Hunt points and tier for this character, evaluated at nowUtc.
        var (huntPoints, huntTier) = engine.PointsOf(WeeklyCategory.BossHunt, characterId, nowUtc);
        // rankResetTimeEnds is the start of the next week on the engine's clock.
        return JsonSerializer.Serialize(new
        {
            schemaVersion = 1,
            nowMs = ToMs(nowUtc),
            bosses = rows,
            owed = engine.Owed(characterId).Select(o => new
            {
                nameEn = o.BossEn,
                nameVi = o.BossVi,
                tier = o.Tier,
                reward = Reward(o.Reward, o.CoinsGiven),
            }).ToList(),
            point = huntPoints,
            tier = huntTier,
            rankResetTimeEnds = ToMs(engine.Clock.NextWeekStart(nowUtc)),
            boardEvent,
        }, Options);
    }

    /// <summary>The board minus anything character-scoped, for the website.
    ///
    /// <paramref name="itemName"/> resolves a reward item to its name at write time.</summary>
    public static string WritePublic(WorldBossEngine engine, DateTime nowUtc,
        Func<short, string>? mapName = null,
        Func<short, short, string>? itemName = null)
    {
        var configuration = engine.Configuration;
        var alive = engine.AllAlive();
        // Alive states and kills are read outside the store lock; only the reads below are taken
        // under it.
        var kills = engine.Kills();
        WeeklyCategory[] categories =
        [
            WeeklyCategory.BossHunt, WeeklyCategory.BloodCastle,
            WeeklyCategory.DevilSquare, WeeklyCategory.ChaosCastle,
        ];

        // Snapshot under the store lock.
        List<WorldBossAnnouncement> announcements; WeeklyResult? last;
        string? guild;
        // RollWeek runs inside the same lock as the reads that follow, so those values include
        // whatever it changes.
        lock (engine.Store.Lock)
        {
            engine.RollWeek(nowUtc);
            // At most 8 announcements, taken in store order into a new list, so later changes to
            // the stored list do not reach this output.
            announcements = engine.Store.Data.Announcements.Take(8).ToList();
            last = engine.Store.Data.LastWeek;
            guild = engine.Store.Data.CastleSiegeGuildName;
        }

        // Days are sorted by (day + 6) mod 7, which maps Monday (1) to 0 and Sunday (0) to 6, so
        // the list starts on Monday. A null Days yields an empty list. cashSum holds the number of
        // entries in the live state's Damage collection.
        var bosses = configuration.EnabledBosses().Select(boss =>
        {
            WorldBossAliveState? a = alive.FirstOrDefault(a => a.BossId == boss.Id);
            // The first kill record with this boss id, in the engine's order, becomes lastRecord.
            WorldBossKillRecord? kill = kills.FirstOrDefault(k => k.BossId == boss.Id);
            return new
            {
                bossId = boss.Id,
                nameEn = boss.NameEn, nameVi = boss.NameVi,
                mapNumber = boss.MapNumber, mapName = mapName?.Invoke(boss.MapNumber),
                kind = boss.ScheduleKind is WorldBossScheduleKind.EveryHours ? "every" : "fixed",
                everyHours = boss.EveryHours,
                times = WorldBossSchedule.FormatTimes(WorldBossSchedule.TimesOfDay(boss)),
                days = (boss.Days ?? [])
                    .OrderBy(d => ((int)d + 6) % 7)
                    .Select(d => d.ToString()).ToList(),
                nextSpawn = engine.NextSpawn(boss, nowUtc) is { } next ? ToMs(next) : (long?)null,
                despawnMinutes = boss.DespawnMinutes,
                rankBy = boss.RankBy, huntPoints = boss.HuntPoints,
                alive = a is null ? null : new
                {
                    areaX1 = a.X, areaY1 = a.Y,
                    spawnTime = ToMs(a.SpawnedAtUtc), timeToLive = ToMs(a.DespawnAtUtc),
                    cashSum = a.Damage.Count,
                },
                rewards = new
                {
                    top1 = Reward(boss.Top1, false, itemName), top2 = Reward(boss.Top2, false, itemName),
                    top3 = Reward(boss.Top3, false, itemName), top10 = Reward(boss.Top10, false, itemName),
                    participation = Reward(boss.Participation, false, itemName),
                    lastHit = Reward(boss.LastHit, false, itemName),
                    participationMinimumPercent = boss.ParticipationMinimumPercent,
                    participationMinimumDamage = boss.ParticipationMinimumDamage,
                },
                lastRecord = kill is null ? null : Kill(kill, TopLines),
            };
        }).ToList();

        // shownKills holds the first five kill records, each clipped to TopLines lines. Standings
        // hold the top 10 per category, keyed by the enum name; the four categories are distinct,
        // so ToDictionary sees no duplicate keys.
        return JsonSerializer.Serialize(new
        {
            schemaVersion = 1,
            nowMs = ToMs(nowUtc),
            // The server's time zone id.
            timeZone = configuration.TimeZone,
            bosses,
            shownKills = kills.Take(5).Select(k => Kill(k, TopLines)).ToList(),
            announcements = announcements.Select(a =>
                new { atMs = ToMs(a.AtUtc), bossId = a.BossId, phase = a.Phase, en = a.TextEn, vi = a.TextVi }).ToList(),
            weekly = new
            {
                week = engine.Clock.WeekKey(nowUtc),
                // The next reset, the end of this week.
                resetsAtMs = ToMs(engine.Clock.NextWeekStart(nowUtc)),
                // The current standings: rank, name and points.
                standings = categories.ToDictionary(c => c.ToString(), c => engine.Ranking(c, nowUtc, 10)
                    .Select(r => new { rank = r.Rank, name = r.Entry.Name, points = r.Entry.Points }).ToList()),
                castleSiegeGuild = guild,
            },
            // What each category pays.
            categories = categories.ToDictionary(c => c.ToString(), c =>
            {
                // Each category's payout settings, with its rank rows sorted by rank before they
                // are written.
                var cfg = configuration.Ranking(c);
                return (object)new { enabled = cfg.Enabled, coinType = cfg.CoinType,
                    ranks = cfg.Ranks.OrderBy(r => r.Rank).Select(r => new { rank = r.Rank, coins = r.Coins }).ToList(),
                    pointsFinish = cfg.PointsFinish, pointsWin = cfg.PointsWin };
            }),
            castleSiege = new { enabled = configuration.CastleSiege.Enabled,
                coinType = configuration.CastleSiege.CoinType,
                coinsPerMember = configuration.CastleSiege.CoinsPerMember,
                guildMasterBonus = configuration.CastleSiege.GuildMasterBonus },
            // The last settled week; null until a week has rolled over.
            lastWeek = last is null ? null : new
            {
                week = last.Week,
                winners = last.Winners.ToDictionary(w => w.Key.ToString(), w =>
                    w.Value.Select(x => new { rank = x.Rank, name = x.Name, points = x.Points,
                        coins = x.Coins, coinType = x.CoinType }).ToList()),
                castleSiegeGuild = last.CastleSiegeGuild,
                castleSiegeMembers = last.CastleSiegeMembers.Count,
            },
        }, Options);
    }

    /// <summary>
    /// lineEntryCount reports every line of the record, while lines is clipped to the given count.
    /// </summary>
    private static object Kill(WorldBossKillRecord record, int lines) => new
    {
        instanceId = record.InstanceId,
        bossId = record.BossId, nameEn = record.NameEn, nameVi = record.NameVi,
        mapNumber = record.MapNumber, spawnTime = ToMs(record.SpawnedAtUtc), endedTime = ToMs(record.EndedAtUtc),
        killed = record.Killed, lastHit = record.LastHit, totalDamage = record.TotalDamage,
        lineEntryCount = record.Lines.Count,
        lines = record.Lines.Take(lines).Select(l => new
                { rank = l.Rank, name = l.Name, damage = l.Damage, share = l.Share }).ToList(),
    };

    /// <summary>A mission's reward for the wire. Items carry their name when
    /// <paramref name="itemName"/> is given.</summary>
    private static object Reward(Missions.MissionReward reward, bool coinsGiven,
        Func<short, short, string>? itemName = null) => new
    {
        zen = reward.Zen, coins = reward.Coins, coinType = reward.CoinType,
        coinsGiven = coinsGiven ? true : (bool?)null,
        items = reward.Items.Where(i => i.Count > 0).Select(i => new
        {
            group = i.Group, number = i.Number, level = i.Level, count = i.Count,
            name = itemName?.Invoke(i.Group, i.Number),
        }).ToList(),
    };

    /// <summary>
    /// SpecifyKind relabels the value as UTC without shifting it, so a Local or Unspecified time is
    /// read as if its clock time were UTC; for example, 1970-01-01 00:00:01 gives 1000.
    /// </summary>
    private static long ToMs(DateTime utc) => new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();
}
