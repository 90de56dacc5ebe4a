namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// The configuration of the <see cref="HappyHourPlugIn"/>: when the happy hour starts, how long it runs and its bonus.
/// </summary>
public class HappyHourConfiguration : PeriodicTaskConfiguration
{
    /// <summary>
    /// Gets the default configuration: two hours at 02:00, 08:00, 14:00 and 20:00 with 15 % more item drops.
    /// </summary>
    public static HappyHourConfiguration Default => new()
    {
        Timetable = GenerateTimeSequence(TimeSpan.FromHours(6), new TimeOnly(2, 0)).ToList(),
        TaskDuration = TimeSpan.FromHours(2),
        ItemDropBonusPercent = 15,
    };

    /// <summary>
    /// Gets or sets the item drop bonus in percent while the happy hour runs.
    /// </summary>
    public int ItemDropBonusPercent { get; set; }
}
