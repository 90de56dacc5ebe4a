namespace RENVOLOR.GameLogic.ServerImporter;

/// <summary>
/// Describes one scheduled event by id and name, with times, duration, day, map, reward text and
/// experience and drop bonuses.
/// </summary>
public sealed class LegacyEventScheduleEntry
{
    public string EventId { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// All times sit in one string.
    /// </summary>
    public string ScheduleTimes { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to 60 minutes.
    /// </summary>
    public int DurationMinutes { get; set; } = 60;
    /// <summary>
    /// Defaults to -1, which is not one of the 0 to 6 values of System.DayOfWeek.
    /// </summary>
    public int DayOfWeek { get; set; } = -1;
    public bool IsSeason9Only { get; set; }
    public short? MapNumber { get; set; }
    public string RewardSummary { get; set; } = string.Empty;
    public int ExpBonusPercent { get; set; }
    public int DropBonusPercent { get; set; }
    public bool IsBonusWindow { get; set; }
    public bool HasRealTimes { get; set; }
}
