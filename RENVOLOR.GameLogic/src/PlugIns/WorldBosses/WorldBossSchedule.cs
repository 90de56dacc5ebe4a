using System.Globalization;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// A world boss's automatic schedule: the clock times it appears at, parsed, and the next one after a moment.
/// </summary>
public static class WorldBossSchedule
{
    /// <summary>
    /// The starting times parsed out of a comma-separated <c>HH:mm</c> list, sorted and deduplicated — whitespace
    /// and empty entries ignored. False when an entry is not a time.
    /// </summary>
    public static bool TryParseTimes(string? text, out List<TimeOnly> times)
    {
        // A sorted set both orders and deduplicates, so "12:00, 9:00, 12:00" comes out as 09:00,
        // 12:00.
        SortedSet<TimeOnly> parsed = [];
        // Set before the loop, so a false return always leaves an empty list.
        times = [];
        foreach (string token in (text ?? string.Empty).Split([',', ';', ' ', '\n'], StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries))
        {
            // One bad entry fails the whole list; a one- or two-digit hour is accepted, but
            // "24:00" or "9:5" are not.
            if (!TimeOnly.TryParseExact(token, ["H:mm", "HH:mm"], CultureInfo.InvariantCulture, DateTimeStyles.None, out TimeOnly time))
                return false;
            parsed.Add(time);
        }
        times = [.. parsed];
        return true;
    }

    /// <summary>The times as the config shows them, <c>HH:mm</c> joined by commas.</summary>
    public static string FormatTimes(IEnumerable<TimeOnly> times)
        => string.Join(", ", times.Select(t => t.ToString("HH:mm", CultureInfo.InvariantCulture)));

    /// <summary>
    /// A schedulable boss's clock times within a day. A <see cref="WorldBossScheduleKind.FixedTimes"/> boss stands
    /// on <see cref="WorldBossDefinition.FixedTimes"/> and repeats nothing; any other boss's list is
    /// its starting time stepped by its every-hours (midnight, when the start time is empty or not a time).
    /// </summary>
    public static List<TimeOnly> TimesOfDay(WorldBossDefinition boss)
    {
        if (boss.ScheduleKind == WorldBossScheduleKind.FixedTimes)
        {
            return TryParseTimes(boss.FixedTimes, out List<TimeOnly> fixedTimes)
                ? fixedTimes
                : [];
        }

        // Only the earliest start time is used, so "06:00, 03:00" steps from 03:00.
        if (!TryParseTimes(boss.StartTime, out List<TimeOnly> starts) || starts.Count == 0)
            starts = [new TimeOnly(0, 0)];
        // Zero or negative becomes every hour, and over 24 becomes once a day. For example, start
        // 06:30 every 8 gives 06:30, 14:30 and 22:30.
        int step = Math.Clamp(boss.EveryHours, 1, 24) * 60;
        List<TimeOnly> times = [];
        // Stops before midnight, so the steps never wrap into the next day.
        for (int minute = starts[0].Hour * 60 + starts[0].Minute; minute < 24 * 60; minute += step)
            times.Add(new TimeOnly(minute / 60, minute % 60));
        return times;
    }

    /// <summary>
    /// The next time this boss appears, strictly after <paramref name="afterUtc"/> — UTC, or null when there is no
    /// time or no matching day. The wall-clock times are in the given time zone; days from the one before today to
    /// eight days ahead are searched.
    /// </summary>
    public static DateTime? Next(WorldBossDefinition boss, TimeZoneInfo timeZone, DateTime afterUtc)
    {
        List<TimeOnly> times = TimesOfDay(boss);
        if (times.Count == 0)
            return null;

        // This relabels the value without converting it; ConvertTimeFromUtc would throw on a Local
        // kind.
        afterUtc = DateTime.SpecifyKind(afterUtc, DateTimeKind.Utc);
        // Null or empty days means every day.
        HashSet<DayOfWeek>? days = boss.Days?.Count > 0 ? [.. boss.Days] : null;
        DateOnly today = DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(afterUtc, timeZone));
        // Stamps not after afterUtc are skipped below, so starting a day early only adds
        // candidates, and ten days reach any weekday.
        for (int offset = -1; offset <= 8; offset++)
        {
            DateOnly day = today.AddDays(offset);
            if (days is not null && !days.Contains(day.DayOfWeek))
                continue;
            foreach (TimeOnly time in times)
            {
                DateTime stamp = ToUtc(day, time, timeZone);
                // Strictly later, so a time equal to afterUtc yields the following one.
                if (stamp > afterUtc)
                    return stamp;
            }
        }
        return null;
    }

    /// <summary>
    /// One day at one clock time, as a moment. A time that does not exist that day — the spring-forward gap — is
    /// the first minute that does; one that happens twice — the fall-back — is the first time of the two.
    /// </summary>
    public static DateTime ToUtc(DateOnly day, TimeOnly time, TimeZoneInfo timeZone)
    {
        DateTime local = day.ToDateTime(time, DateTimeKind.Unspecified);
        // In a zone that jumps 02:00 to 03:00, a 02:30 time becomes 03:00.
        while (timeZone.IsInvalidTime(local))
            local = local.AddMinutes(1);
        if (timeZone.IsAmbiguousTime(local))
        {
            // The larger offset is the earlier occurrence: 01:30 at -4h and -5h gives 05:30 UTC,
            // not 06:30.
            TimeSpan priorOffset = timeZone.GetAmbiguousTimeOffsets(local).Max();
            return DateTime.SpecifyKind(local - priorOffset, DateTimeKind.Utc);
        }
        return TimeZoneInfo.ConvertTimeToUtc(local, timeZone);
    }
}
