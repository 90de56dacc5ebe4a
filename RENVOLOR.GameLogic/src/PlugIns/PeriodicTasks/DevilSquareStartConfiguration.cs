namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// The configuration of the <see cref="DevilSquareStartPlugIn"/>.
/// </summary>
public sealed class DevilSquareStartConfiguration : PeriodicTaskConfiguration
{
    /// <summary>
    /// Gets a new default configuration: every two hours from 01:00.
    /// </summary>
    public static DevilSquareStartConfiguration Default => new()
    {
        Timetable = GenerateTimeSequence(TimeSpan.FromHours(2), new TimeOnly(1, 0)).ToList(),
        TaskDuration = TimeSpan.FromMinutes(30),
        PreStartMessageDelay = TimeSpan.FromMinutes(3),
    };
}
