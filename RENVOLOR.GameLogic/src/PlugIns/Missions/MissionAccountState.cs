using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// One account's mission ledger.
/// </summary>
public sealed class MissionAccountState
{
    public string DayKey { get; set; } = string.Empty;
    /// <summary>
    /// These counters describe only the day named in DayKey. They carry no date of their own.
    /// </summary>
    public int EarnedToday { get; set; }
    public int OnlineSecondsToday { get; set; }
    public int OnlineHoursPaidToday { get; set; }
    public int OnlineCoinsToday { get; set; }
    /// <summary>
    /// Counted within CalendarMonth, like CalendarLastDay.
    /// </summary>
    public int CalendarDays { get; set; }

    /// <summary>The month the calendar counters belong to.</summary>
    public string CalendarMonth { get; set; } = string.Empty;

    /// <summary>The last day paid for this month.</summary>
    public string? CalendarLastDay { get; set; }

    /// <summary>
    /// What the player is still owed.
    /// </summary>
    public List<OwedCoinsState> Owed { get; set; } = new();

    public string? InviteCode { get; set; }
    public string? InvitedBy { get; set; }
    public bool InviteRewarded { get; set; }
    public string? LastAddress { get; set; }
}
