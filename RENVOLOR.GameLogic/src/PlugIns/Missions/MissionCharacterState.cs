namespace RENVOLOR.GameLogic.PlugIns.Missions;

public sealed class MissionCharacterState
{
    /// <summary>
    /// These are per-character mission state. Streak and milestone fields sit beside the daily and
    /// weekly progress.
    /// </summary>
    public string  Name                { get; set; } = null!;               // newest known name, for admins
    public string  Account             { get; set; } = null!;               // what the character belongs to
    /// <summary>
    /// The empty string never equals a "yyyy-MM-dd" key from MissionClock.Key.
    /// </summary>
    public string  DailyKey            { get; set; } = string.Empty;
    public string  WeeklyKey           { get; set; } = string.Empty;
    /// <summary>Per-mission progress within the current day / week.</summary>
    public Dictionary<string, MissionProgressState> Daily  { get; set; } = new(StringComparer.Ordinal);
    /// <summary>
    /// The ordinal comparer makes mission ids case-sensitive keys.
    /// </summary>
    public Dictionary<string, MissionProgressState> Weekly { get; set; } = new(StringComparer.Ordinal);
    public int     StreakCount         { get; set; }
    public string? StreakLastDay       { get; set; }
    public string? StreakBonusDay      { get; set; }
    public List<int> MilestonesRewarded { get; set; } = new();               // ladder levels already collected
    /// <summary>
    /// Starts at -1, which is distinct from a real count of zero.
    /// </summary>
    public int     ResetsRewarded       { get; set; } = -1;
}
