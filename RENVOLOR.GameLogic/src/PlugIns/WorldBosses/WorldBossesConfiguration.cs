using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// Plugin configuration. Holds the world boss roster, the time zone, the announcement switches,
/// the per-feature weekly ranking configs, the Castle Siege weekly config and the roster file path.
/// </summary>
public class WorldBossesConfiguration
{
    /// <summary>Defaults: Ice Queen every 4 hours, Red Dragon at 12:00 and 20:00, and Dark Phoenix on weekends at 21:00, each with top-rank rewards.</summary>
    public static List<WorldBossDefinition> CreateDefaultBosses() =>
    [
        // Ice Queen every 4 hours from 02:00 (02, 06, 10, 14, 18, 22).
        new() { Id = "ice-queen", NameEn = "Ice Queen", NameVi = "Nữ Hoàng Băng Giá", MonsterNumber = 25, MapNumber = 2,
            ScheduleKind = WorldBossScheduleKind.EveryHours, EveryHours = 4, StartTime = "02:00", HuntPoints = 10, Top1 = P(2000000, 30, new MissionItemReward { Group = 14, Number = 13, Count = 1 }), Top2 = P(1500000, 20), Top3 = P(1000000, 15), Top10 = P(500000, 5), Participation = P(200000, 2), LastHit = P(0, 10) },
        new() { Id = "red-dragon", NameEn = "Red Dragon", NameVi = "Rồng Đỏ", MonsterNumber = 44, MapNumber = 0,
            ScheduleKind = WorldBossScheduleKind.FixedTimes, FixedTimes = "12:00, 20:00", HuntPoints = 20, Top1 = P(5000000, 60, new MissionItemReward { Group = 14, Number = 14, Count = 1 }), Top2 = P(3000000, 40, new MissionItemReward { Group = 14, Number = 13, Count = 1 }), Top3 = P(2000000, 30), Top10 = P(1000000, 10), Participation = P(300000, 3), LastHit = P(0, 20) },
        new() { Id = "dark-phoenix", NameEn = "Dark Phoenix", NameVi = "Phượng Hoàng Bóng Tối", MonsterNumber = 77, MapNumber = 10,
            ScheduleKind = WorldBossScheduleKind.FixedTimes, FixedTimes = "21:00", Days = [DayOfWeek.Saturday, DayOfWeek.Sunday]
,
            // Dark Phoenix every Saturday and Sunday at 21:00: announced 15 minutes ahead, despawns after 45 minutes (DespawnMinutes), ranked by party.
            // Rewards: 10M zen for #1, 6M for #2, 4M for #3.
            DespawnMinutes = 45, AnnounceMinutesBefore = 15, HuntPoints = 50, RankBy = WorldBossRankBy.Party, Top1 = P(10000000, 150, new MissionItemReward { Group = 14, Number = 16, Count = 1 }), Top2 = P(6000000, 100, new MissionItemReward { Group = 14, Number = 14, Count = 1 }), Top3 = P(4000000, 70, new MissionItemReward { Group = 14, Number = 13, Count = 1 }), Top10 = P(2000000, 25), Participation = P(500000, 5), LastHit = P(0, 30) },
    ];

    /// <summary>Returns the weekly ranking configuration of the given category, or null if it has none.</summary>
    public WeeklyRankingConfiguration Ranking(WeeklyCategory category) => category switch
    {
        WeeklyCategory.BossHunt => BossHunt,
        WeeklyCategory.BloodCastle => BloodCastle,
        WeeklyCategory.DevilSquare => DevilSquare,
        WeeklyCategory.ChaosCastle => ChaosCastle,
        _ => null,
    };

    /// <summary>The enabled bosses that have an id.</summary>
    public IEnumerable<WorldBossDefinition> EnabledBosses() =>
        Bosses.Where(b => b.Enabled && !string.IsNullOrWhiteSpace(b.Id));

    /// <summary>
    /// The world's IANA time zone (e.g. "Australia/Sydney", "UTC", "Asia/Ho_Chi_Minh") used for the
    /// world boss schedules.
    /// </summary>
    [StringLength(64)]
    public string TimeZone { get; set; } = "Australia/Sydney";

    /// <summary>Announce world bosses in-game.</summary>
    public bool AnnounceInGame { get; set; } = true;

    /// <summary>Announce world bosses on Discord. Independent of <see cref="AnnounceInGame"/>.</summary>
    public bool AnnounceOnDiscord { get; set; } = true;

    /// <summary>Config-defined world bosses.</summary>
    public ICollection<WorldBossDefinition> Bosses { get; set; } = CreateDefaultBosses();

    /// <summary>Per-feature weekly global ranking.</summary>
    public WeeklyRankingConfiguration BossHunt { get; set; } = new() { Ranks = WeeklyRankingConfiguration.DefaultRanks(300, 200, 120, 50) };

    /// <summary>
    /// Blood Castle, Devil Square and Chaos Castle start from a default-constructed config, unlike
    /// BossHunt, which gets explicit rank rewards of 300, 200, 120 and 50.
    /// </summary>
    public WeeklyRankingConfiguration BloodCastle { get; set; } = new();
    public WeeklyRankingConfiguration DevilSquare { get; set; } = new();
    public WeeklyRankingConfiguration ChaosCastle { get; set; } = new();
    /// <summary>
    /// Castle Siege has its own config type and is not returned by Ranking, which maps only the
    /// four weekly categories and gives null for any other.
    /// </summary>
    public CastleSiegeWeeklyConfiguration CastleSiege { get; set; } = new();

    /// <summary>JSON file where the world boss roster is persisted.</summary>
    [StringLength(260)]
    public string FileName { get; set; } = "../save/world-bosses.json";

    /// <summary>
    /// Builds a reward from zen, coins and any item rewards. Omitted items give an empty list,
    /// never null, and each call gets its own list, so rewards never share one. Example: P(2000000,
    /// 30) is 2,000,000 zen and 30 coins with no items.
    /// </summary>
    internal static MissionReward P(int zen, int coins, params MissionItemReward[] items) =>
        new() { Zen = zen, Coins = coins, Items = items.ToList() };

    /// <summary>
    /// Builds one item reward; count defaults to 1. The default roster writes the same fields
    /// inline with object initializers, so changing this helper does not change the defaults.
    /// </summary>
    internal static MissionItemReward Item(short group, short number, int count = 1) =>
        new() { Group = group, Number = number, Count = count };
}
