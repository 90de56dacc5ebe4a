/*
 * Holds the tunable settings for guild progression: the save file path, a time zone, a per-member
 * daily cap, how much guild XP each activity grants, the level table with its buff bonuses, and
 * weekly ladder rewards by rank band. Property initializers call the static factory methods, so
 * each new configuration gets its own fresh default lists rather than sharing one. Source maps a
 * GuildXpSource value to the matching per-activity setting.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Missions;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Guilds;

public class GuildsConfiguration
{
    [StringLength(260)]
    public string FileName { get; set; } = "../save/guilds.json";

    [StringLength(64)]
    public string TimeZone { get; set; } = "Australia/Sydney";

    [Range(0, 10000000)]
    public int DailyCapPerMember { get; set; } = 400;

    /// <summary>
    /// Each activity has its own GuildXpSourceSetting, and Source picks one by enum value, so a new
    /// activity needs both a property here and a case in Source, or it silently falls through to
    /// CastleSiege.
    /// </summary>
    public GuildXpSourceSetting MonsterKill { get; set; } = new() { Xp = 1 };
    public GuildXpSourceSetting EventFinish { get; set; } = new() { Xp = 30 };
    public GuildXpSourceSetting EventWin { get; set; } = new() { Xp = 60 };
    public GuildXpSourceSetting WorldBossKill { get; set; } = new() { Xp = 50 };
    public GuildXpSourceSetting WorldBossDamage { get; set; } = new() { Xp = 2 };
    public GuildXpSourceSetting Mission { get; set; } = new() { Xp = 15 };
    public GuildXpSourceSetting OnlineTime { get; set; } = new() { Xp = 5 };
    [Range(1, 1440)]
    public int OnlineMinutes { get; set; } = 10;
    public GuildXpSourceSetting CastleSiege { get; set; } = new() { Xp = 3000 };
    [Range(0, 10000000)]
    public int CastleSiegeLadderBonus { get; set; } = 5000;

    public ICollection<GuildLevelDefinition> Levels { get; set; } = CreateDefaultLevels();

    public bool BuffsEnabled { get; set; } = true;

    [StringLength(60)]
    public string BuffNameEn { get; set; } = "Guild blessing";
    [StringLength(60)]
    public string BuffNameVi { get; set; } = "Phúc lành bang hội";

    public bool LadderEnabled { get; set; } = true;
    [Range(0, 10000000)]
    public int LadderMinimumXp { get; set; } = 100;
    public ICollection<GuildLadderReward> LadderRewards { get; set; } = CreateDefaultLadderRewards();

    public bool AnnounceInGame { get; set; } = true;

    public static List<GuildLevelDefinition> CreateDefaultLevels()
    {
        // Local helper that keeps the table to one row per level, with arguments in the order
        // level, XP threshold, experience percent, zen percent, defense.
        static GuildLevelDefinition L(int level, long xp, double exp, double zen, int defense) => new GuildLevelDefinition
        {
            Level = level,
            Xp = xp,
            ExperiencePercent = exp,
            ZenPercent = zen,
            Defense = defense
        };

        // Level 1 starts at 0 XP with every bonus at zero, so its HasBuff is false. The XP
        // thresholds rise from 2000 at level 2 to 260000 at level 10.
        return new(10)
        {
            L(1, 0, 0, 0, 0),
            L(2, 2000, 1, 0, 0),
            L(3, 6000, 2, 2, 0),
            L(4, 12000, 2, 3, 5),
            L(5, 25000, 3, 5, 10),
            L(6, 45000, 3, 5, 15),
            L(7, 75000, 4, 6, 20),
            L(8, 120000, 4, 8, 25),
            L(9, 180000, 5, 10, 30),
            L(10, 260000, 5, 10, 40),
        };
    }

    /// <summary>
    /// Ranks 1 to 3 each get their own row. Ranks 4 and 5 share one row through RankFrom 4 and
    /// RankTo 5, giving 30 coins per member and leaving MasterBonusCoins at its default of 0.
    /// </summary>
    public static List<GuildLadderReward> CreateDefaultLadderRewards() => new(4)
    {
        new GuildLadderReward { RankFrom = 1, RankTo = 1, CoinsPerMember = 150, MasterBonusCoins = 100 },
        new GuildLadderReward { RankFrom = 2, RankTo = 2, CoinsPerMember = 100, MasterBonusCoins = 50 },
        new GuildLadderReward { RankFrom = 3, RankTo = 3, CoinsPerMember = 60, MasterBonusCoins = 30 },
        new GuildLadderReward { RankFrom = 4, RankTo = 5, CoinsPerMember = 30 }
    };

    /// <summary>
    /// Any value not matched above returns the CastleSiege setting, including CastleSiege itself
    /// and any undefined number cast to the enum.
    /// </summary>
    public GuildXpSourceSetting Source(GuildXpSource source) => source switch
    {
        GuildXpSource.MonsterKill => MonsterKill,
        GuildXpSource.EventFinish => EventFinish,
        GuildXpSource.EventWin => EventWin,
        GuildXpSource.WorldBossKill => WorldBossKill,
        GuildXpSource.WorldBossDamage => WorldBossDamage,
        GuildXpSource.Mission => Mission,
        GuildXpSource.OnlineTime => OnlineTime,
        _ => CastleSiege
    };
}

public class GuildLevelDefinition
{
    [Range(1, 1000)]
    public int Level { get; set; } = 1;

    [Range(0, long.MaxValue)]
    public long Xp { get; set; }

    [Range(0, 1000)]
    public double ExperiencePercent { get; set; }

    [Range(0, 1000)]
    public double ZenPercent { get; set; }

    [Range(0, 100000)]
    public int Defense { get; set; }

    /// <summary>
    /// JsonIgnore keeps this computed flag out of the saved JSON. It is true when any bonus is
    /// positive; for example, the default level 2 (1, 0, 0) yields true.
    /// </summary>
    [JsonIgnore]
    public bool HasBuff => ExperiencePercent > 0 || ZenPercent > 0 || Defense > 0;
}

public class GuildLadderReward
{
    [Range(1, 100)]
    public int RankFrom { get; set; } = 1;

    [Range(1, 100)]
    public int RankTo { get; set; } = 1;

    /// <summary>
    /// When deserialized data leaves this out, the property keeps Goblin as its coin type.
    /// </summary>
    public CashShopCoinType CoinType { get; set; } = CashShopCoinType.Goblin;

    [Range(0, 1000000)]
    public int CoinsPerMember { get; set; }

    [Range(0, 1000000)]
    public int MasterBonusCoins { get; set; }

    [Range(0, 2000000000)]
    public int ZenPerMember { get; set; }

    /// <summary>
    /// Starts as an empty collection rather than null, so a reward with no items can be enumerated
    /// directly.
    /// </summary>
    public ICollection<MissionItemReward> Items { get; set; } = [];
}
