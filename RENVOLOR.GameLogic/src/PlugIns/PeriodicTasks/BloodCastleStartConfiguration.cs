namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// The configuration of the <see cref="BloodCastleStartPlugIn"/>.
/// </summary>
public sealed class BloodCastleStartConfiguration : PeriodicTaskConfiguration
{
    /// <summary>
    /// Gets a new default configuration: every two hours from 00:30.
    /// </summary>
    public static BloodCastleStartConfiguration Default => new()
    {
        Timetable = GenerateTimeSequence(TimeSpan.FromHours(2), new TimeOnly(0, 30)).ToList(),
        TaskDuration = TimeSpan.FromMinutes(30),
        PreStartMessageDelay = TimeSpan.FromMinutes(3),
    };
}
