using System.Globalization;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Resolves "now" into game-days and -weeks.  A game-day opens at <b>resetHour</b> in the configured
/// time zone; weeks start on Monday.
/// </summary>
public sealed class MissionClock
{
    /// <summary>
    /// This is a fixed +10 offset with no daylight saving. It is used only when no candidate zone
    /// id resolves.
    /// </summary>
    private static readonly TimeZoneInfo Fallback = TimeZoneInfo.CreateCustomTimeZone(
        "RENVOLOR+10", TimeSpan.FromHours(10), "UTC+10", "UTC+10");

    public MissionClock(string? timeZone, int resetHour = 0)
    {
        TimeZone = Find(timeZone);
        // Out-of-range hours are clamped, so 24 becomes 23 and -1 becomes 0.
        ResetHour = Math.Clamp(resetHour, 0, 23);
    }

    public TimeZoneInfo TimeZone { get; }
    public int          ResetHour { get; }

    // --------------------------------------------------------------------
    // Keys.  A day runs [resetHour, next resetHour).
    // --------------------------------------------------------------------

    public static string Key(DateOnly day) => day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

    /// <summary>
    /// Returns null for a null or malformed key instead of throwing.
    /// </summary>
    public static DateOnly? Parse(string? key) =>
        DateOnly.TryParseExact(key, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day)
            ? day : null;

    /// <summary>The game-day a UTC instant falls on.</summary>
    public DateOnly Day(DateTime utc) =>
        DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), TimeZone).AddHours(-ResetHour));

    /// <summary>The Monday-starting week a game-day falls in.</summary>
    public DateOnly WeekStart(DateTime utc)
    {
        var day = Day(utc);
        // Maps Sunday (0) to 6 and Monday (1) to 0. For example, Sunday 16 March steps back 6 days
        // to Monday 10 March.
        return day.AddDays(-(((int) day.DayOfWeek + 6) % 7));
    }

    /// <summary>
    /// The game-day is the local time minus the reset hour. With reset hour 5, 04:30 local on 10
    /// March gives "2025-03-09"-style keys for the 9th.
    /// </summary>
    public string DayKey(DateTime utc) => Key(Day(utc));

    /// <summary>The key of the Monday-starting week a game-day falls in.</summary>
    public string WeekKey(DateTime utc) => Key(WeekStart(utc));

    /// <summary>The calendar month a game-day falls in.</summary>
    public string MonthKey(DateTime utc) => Day(utc).ToString("yyyy-MM", CultureInfo.InvariantCulture);

    /// <summary>How many days the month of the game-day has.</summary>
    public int DaysInMonth(DateTime utc)
    {
        var day = Day(utc);
        return DateTime.DaysInMonth(day.Year, day.Month);
    }
    public DateTime NextDayStart(DateTime utc) => StartOf(Day(utc).AddDays(1));
    public DateTime NextWeekStart(DateTime utc) => StartOf(WeekStart(utc).AddDays(7));

    /// <summary>The UTC instant a game-day opens.</summary>
    public DateTime StartOf(DateOnly day)
    {
        var local = day.ToDateTime(new TimeOnly(ResetHour, 0), DateTimeKind.Unspecified);
        // In a spring-forward gap the opening moves to the first valid hour. A reset at 02:00 that
        // is skipped opens at 03:00.
        while (TimeZone.IsInvalidTime(local))
            local = local.AddHours(1);
        // Subtracting the largest offset picks the earlier of the two instants. With +11 and +10,
        // local minus 11 hours comes first.
        if (TimeZone.IsAmbiguousTime(local))
            return DateTime.SpecifyKind(local - TimeZone.GetAmbiguousTimeOffsets(local).Max(), DateTimeKind.Utc);
        return TimeZoneInfo.ConvertTimeToUtc(local, TimeZone);
    }

    private static TimeZoneInfo Find(string? id)
    {
        // The configured id is tried first, then the IANA id and then the Windows id, so a zone
        // resolves on either OS's database.
        foreach (var candidate in new[] { id, "Australia/Sydney", "AUS Eastern Standard Time" })
        {
            if (string.IsNullOrWhiteSpace(candidate)) continue;
            try { return TimeZoneInfo.FindSystemTimeZoneById(candidate.Trim()); }
            catch (Exception ex) when (ex is TimeZoneNotFoundException or InvalidTimeZoneException) { /* next */ }
        }
        return Fallback;
    }
}
