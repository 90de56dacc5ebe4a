namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// One boss's saved memory between restarts.
/// </summary>
public sealed class WorldBossState
{
    /// <summary>When the boss is next due, UTC.</summary>
    public DateTime? NextSpawnUtc { get; set; }

    /// <summary>When the coming appearance was announced, UTC.</summary>
    public DateTime? AnnouncedUtc { get; set; }

    /// <summary>The schedule the due time was worked out from.</summary>
    public string ScheduleKey { get; set; }
}
