namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// The configuration of the <see cref="IllusionTempleStartPlugIn"/>.
/// </summary>
public sealed class IllusionTempleStartConfiguration : PeriodicTaskConfiguration
{
    /// <summary>
    /// Gets a new default configuration: every two hours from 01:30.
    /// </summary>
    public static IllusionTempleStartConfiguration Default => new()
    {
        Timetable = GenerateTimeSequence(TimeSpan.FromHours(2), new TimeOnly(1, 30)).ToList(),
        TaskDuration = TimeSpan.FromMinutes(30),
        PreStartMessageDelay = TimeSpan.FromMinutes(3),
    };
}
