using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// What the machine remembers between restarts — kept so a restart neither re-spawns a boss nor lets one
/// due be overdue.
/// </summary>
public sealed class WorldBossStoreData
{
    /// <summary>Per boss, its saved memory, by boss id.</summary>
    public Dictionary<string, WorldBossState> Bosses { get; set; } = new(StringComparer.Ordinal);

    /// <summary>Every boss on the map right now.</summary>
    public List<WorldBossAliveState> Alive { get; set; } = [];

    /// <summary>Every boss killed or outlived, oldest first — the history the kill-board pages through.</summary>
    public List<WorldBossKillRecord> Kills { get; set; } = [];

    /// <summary>What was said about the bosses, most recent last.</summary>
    public List<WorldBossAnnouncement> Announcements { get; set; } = [];

    /// <summary>
    /// Each character's undelivered rewards, by character. Emptied as each is collected.
    /// </summary>
    public Dictionary<string, List<WorldBossOwedReward>> Owed { get; set; } = new(StringComparer.Ordinal);

    /// <summary>The week the points below are from — <c>2026-W35</c>.</summary>
    public string WeekKey { get; set; } = string.Empty;

    /// <summary>The boss points earned this week, by category and character name.</summary>
    public Dictionary<WeeklyCategory, Dictionary<string, WeeklyRankingEntry>> Week { get; set; } = [];

    /// <summary>The guild that won the castle siege, by id.</summary>
    public Guid? CastleSiegeGuildId { get; set; }

    /// <summary>The guild that won the castle siege, by name.</summary>
    public string CastleSiegeGuildName { get; set; }

    /// <summary>The last week that ended.</summary>
    public WeeklyResult LastWeek { get; set; }

    /// <summary>The weeks waiting to be paid, oldest first.</summary>
    public List<WeeklyResult> PendingWeeks { get; set; } = [];

    /// <summary>Every week paid, by key — what keeps a sweep from paying one twice.</summary>
    public List<string> PaidWeeks { get; set; } = [];
}
