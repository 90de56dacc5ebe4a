/*
 * Plain data holders with no logic: a guild's stored level, total and weekly XP, and per-member
 * weekly totals; a castle siege result; and a reward owed for a given week and rank.
 */
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.Guilds;

public sealed class GuildProgress
{
    public string Name { get; set; } = string.Empty;
    public int Level { get; set; } = 1;
    public long Xp { get; set; }
    public long WeekXp { get; set; }
    public DateTime WeekUpdatedAtUtc { get; set; }
    public DateTime? LevelUpAtUtc { get; set; }
    /// <summary>
    /// Ordinal comparison means keys that differ only in letter case are kept as separate entries.
    /// </summary>
    public Dictionary<string, long> WeekMembers { get; set; } = new(StringComparer.Ordinal);
}

public sealed class GuildSiegeResult
{
    public DateTime AtUtc { get; set; }
    public Guid GuildId { get; set; }
    public string Name { get; set; } = string.Empty;
}

public sealed class GuildOwedReward
{
    public string Reference { get; set; } = string.Empty;
    public string Reason { get; set; } = string.Empty;
    public string Week { get; set; } = string.Empty;
    public int Rank { get; set; }
    /// <summary>
    /// Starts as an empty MissionReward rather than null.
    /// </summary>
    public MissionReward Reward { get; set; } = new();
}
