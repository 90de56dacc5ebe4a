namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>How a world boss's spawn times are given.</summary>
public enum WorldBossScheduleKind
{
    /// <summary>Every <see cref="WorldBossDefinition.EveryHours"/> hours from <see cref="WorldBossDefinition.StartTime"/>.</summary>
    EveryHours,

    /// <summary>At the times of day in <see cref="WorldBossDefinition.FixedTimes"/>.</summary>
    FixedTimes,
}
