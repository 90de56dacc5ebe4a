namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// The configuration of the <see cref="ChaosCastleStartPlugIn"/>.
/// </summary>
public sealed class ChaosCastleStartConfiguration : PeriodicTaskConfiguration
{
    /// <summary>
    /// Gets a new default configuration: every two hours from 00:00.
    /// </summary>
    public static ChaosCastleStartConfiguration Default => new()
    {
        Timetable = GenerateTimeSequence(TimeSpan.FromHours(2), new TimeOnly(0, 0)).ToList(),
        TaskDuration = TimeSpan.FromMinutes(30),
        PreStartMessageDelay = TimeSpan.FromMinutes(3),
    };
}
