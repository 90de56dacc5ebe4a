/*
 * Turns event sources and configured custom rows into a sorted, display-ready timetable.
 * BuildSnapshot merges sources by id, lets custom entries override or add rows, then runs
 * ResolveTiming on each merged item to get active state, end and next start. ResolveTiming expands
 * each item's local daily times over a window of days and converts every one to UTC through
 * ToUtcWallClock, which handles daylight-saving gaps and overlaps. ResolveTimeZone supplies the
 * zone when the caller passes none.
 */
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.Timetable;

/// <summary>
/// Output row: text fields are already filled with fallbacks, and times are UTC or null when no
/// occurrence was found.
/// </summary>
public sealed class TimetableComputedEntry
{
    public required string Id { get; init; }
    public required string Category { get; init; }
    public required string NameEn { get; init; }
    public required string NameVi { get; init; }
    public required string MapsEn { get; init; }
    public required string MapsVi { get; init; }
    public required string DropsEn { get; init; }
    public required string DropsVi { get; init; }
    public required string ScheduleText { get; init; }
    public int DurationMinutes { get; init; }
    public bool IsActive { get; init; }
    public DateTime? NextStartUtc { get; init; }
    public DateTime? EndsAtUtc { get; init; }
}

public static class TimetableEngine
{
    /// <summary>
    /// Tries the trimmed configured id first, then an IANA id and a Windows id for the same zone,
    /// so one of them can resolve on either kind of host.
    /// </summary>
    public static TimeZoneInfo ResolveTimeZone(string? timeZoneId)
    {
        List<string> ids = [];
        if (!string.IsNullOrWhiteSpace(timeZoneId)) ids.Add(timeZoneId.Trim());
        ids.Add("Australia/Sydney");
        ids.Add("AUS Eastern Standard Time");

        foreach (string id in ids)
        {
            // A missing or corrupt zone only moves on to the next candidate, and no exception
            // leaves this method.
            try { return TimeZoneInfo.FindSystemTimeZoneById(id); }
            catch (TimeZoneNotFoundException) { }
            catch (InvalidTimeZoneException) { }
        }

        // Reached only when no candidate resolves, so scheduling still works, in UTC.
        return TimeZoneInfo.Utc;
    }

    public static List<TimeOnly> ParseTimes(string? text)
    {
        // A failed parse gives an empty list, which later counts as "no daily schedule" rather
        // than an error.
        return WorldBossSchedule.TryParseTimes(text, out List<TimeOnly> times) ? times : [];
    }

    public static TimetableSnapshot BuildSnapshot(
        TimetableConfiguration configuration,
        bool enabled,
        DateTime utcNow,
        IEnumerable<TimetableSourceItem> sources,
        IReadOnlyList<FindGmWinnerEntry> findGmWinners,
        TimeZoneInfo? effectiveTimeZone = null)
    {
        // Relabels the value as UTC without shifting it, so a Local or Unspecified input is taken
        // as already UTC.
        utcNow = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);
        TimeZoneInfo timeZone = effectiveTimeZone ?? ResolveTimeZone(configuration.TimeZoneId);
        // Ids match case-insensitively, so "Boss-A" and "boss-a" share one row.
        Dictionary<string, TimetableSourceItem> merged =
            new(StringComparer.OrdinalIgnoreCase);

        foreach (TimetableSourceItem source in sources)
        {
            // When two sources share an id, the later one replaces the earlier one.
            merged[source.Id] = source;
        }

        foreach (TimetableCustomEntry custom in configuration.CustomEntries)
        {
            // Rows that are switched off or have no English name are dropped before they can
            // override anything.
            if (!custom.Enabled || string.IsNullOrWhiteSpace(custom.NameEn)) continue;

            // A blank id comes from the name, e.g. " Blood Castle " becomes "custom-blood-castle",
            // so it can override a source only if that source uses this exact id.
            string id = string.IsNullOrWhiteSpace(custom.Id)
                ? "custom-" + custom.NameEn.Trim().ToLowerInvariant().Replace(' ', '-')
                : custom.Id.Trim();
            List<TimeOnly> times = ParseTimes(custom.ScheduleTimes);

            // Override path: each blank custom field keeps the source's value, and day limits,
            // explicit times and the live flag always come from the source.
            if (merged.TryGetValue(id, out TimetableSourceItem? existing))
            {
                merged[id] = new TimetableSourceItem
                {
                    Id = id,
                    Category = string.IsNullOrWhiteSpace(custom.Category) ? existing.Category : custom.Category,
                    NameEn = string.IsNullOrWhiteSpace(custom.NameEn) ? existing.NameEn : custom.NameEn,
                    NameVi = string.IsNullOrWhiteSpace(custom.NameVi) ? existing.NameVi : custom.NameVi,
                    MapsEn = string.IsNullOrWhiteSpace(custom.MapsEn) ? existing.MapsEn : custom.MapsEn,
                    MapsVi = string.IsNullOrWhiteSpace(custom.MapsVi) ? existing.MapsVi : custom.MapsVi,
                    DropsEn = string.IsNullOrWhiteSpace(custom.DropsEn) ? existing.DropsEn : custom.DropsEn,
                    DropsVi = string.IsNullOrWhiteSpace(custom.DropsVi) ? existing.DropsVi : custom.DropsVi,
                    DailyTimes = times.Count > 0 ? times : existing.DailyTimes,
                    AllowedDays = existing.AllowedDays,
                    Duration = custom.DurationMinutes > 0 ? TimeSpan.FromMinutes(custom.DurationMinutes) : existing.Duration,
                    ExplicitNextStartUtc = existing.ExplicitNextStartUtc,
                    ExplicitEndsAtUtc = existing.ExplicitEndsAtUtc,
                    IsLiveNow = existing.IsLiveNow
                };
            }
            else
            {
                // New row: blank Vietnamese fields copy the English text, and the duration is
                // clamped to 1–720 minutes, so 0 becomes 1 and 1000 becomes 720.
                merged[id] = new TimetableSourceItem
                {
                    Id = id,
                    Category = string.IsNullOrWhiteSpace(custom.Category) ? "custom" : custom.Category,
                    NameEn = custom.NameEn.Trim(),
                    NameVi = string.IsNullOrWhiteSpace(custom.NameVi) ? custom.NameEn.Trim() : custom.NameVi.Trim(),
                    MapsEn = custom.MapsEn.Trim(),
                    MapsVi = string.IsNullOrWhiteSpace(custom.MapsVi) ? custom.MapsEn.Trim() : custom.MapsVi.Trim(),
                    DropsEn = custom.DropsEn.Trim(),
                    DropsVi = string.IsNullOrWhiteSpace(custom.DropsVi) ? custom.DropsEn.Trim() : custom.DropsVi.Trim(),
                    DailyTimes = times,
                    Duration = TimeSpan.FromMinutes(Math.Clamp(custom.DurationMinutes, 1, 720))
                };
            }
        }

        List<TimetableComputedEntry> entries = [];
        foreach (TimetableSourceItem item in merged.Values)
        {
            (bool active, DateTime? end, DateTime? next) =
                ResolveTiming(item, timeZone, utcNow);
            // MapsVi falls back to the raw MapsEn, not to the "Multiple maps" label, so it can
            // still be empty.
            entries.Add(new TimetableComputedEntry
            {
                Id = item.Id,
                Category = item.Category,
                NameEn = item.NameEn,
                NameVi = string.IsNullOrWhiteSpace(item.NameVi) ? item.NameEn : item.NameVi,
                MapsEn = string.IsNullOrWhiteSpace(item.MapsEn) ? "Multiple maps" : item.MapsEn,
                MapsVi = string.IsNullOrWhiteSpace(item.MapsVi) ? item.MapsEn : item.MapsVi,
                DropsEn = item.DropsEn,
                DropsVi = string.IsNullOrWhiteSpace(item.DropsVi) ? item.DropsEn : item.DropsVi,
                ScheduleText = item.DailyTimes.Count > 0
                    ? string.Join(", ", item.DailyTimes.Distinct().Order().Select(t => t.ToString("HH:mm", CultureInfo.InvariantCulture)))
                    : string.Empty,
                DurationMinutes = Math.Max(0, (int)Math.Round(item.Duration.TotalMinutes)),
                IsActive = active,
                NextStartUtc = next,
                EndsAtUtc = end
            });
        }

        // Active rows come first, then the earliest next start. Rows with a next start go before
        // rows without one, and remaining ties sort by English name, ignoring case.
        entries.Sort((a, b) =>
        {
            int activeCompare = b.IsActive.CompareTo(a.IsActive);
            if (activeCompare != 0) return activeCompare;
            if (a.NextStartUtc.HasValue && b.NextStartUtc.HasValue)
            {
                int timeCompare = a.NextStartUtc.Value.CompareTo(b.NextStartUtc.Value);
                if (timeCompare != 0) return timeCompare;
            }
            if (a.NextStartUtc.HasValue != b.NextStartUtc.HasValue) return a.NextStartUtc.HasValue ? -1 : 1;
            return string.Compare(a.NameEn, b.NameEn, StringComparison.OrdinalIgnoreCase);
        });

        return new TimetableSnapshot
        {
            Enabled = enabled,
            NowUtc = utcNow,
            TimeZoneId = effectiveTimeZone is not null
                ? effectiveTimeZone.Id
                : (string.IsNullOrWhiteSpace(configuration.TimeZoneId) ? "Australia/Sydney" : configuration.TimeZoneId),
            Entries = entries,
            FindGmWinners = findGmWinners
        };
    }

    /// <summary>
    /// Returns whether an occurrence covers utcNow, when it ends, and the earliest start after
    /// utcNow, all in UTC.
    /// </summary>
    public static (bool Active, DateTime? EndsAtUtc, DateTime? NextStartUtc) ResolveTiming(
        TimetableSourceItem item,
        TimeZoneInfo timeZone,
        DateTime utcNow)
    {
        // A live source is trusted as is, and its schedule is not checked.
        if (item.IsLiveNow)
        {
            return (true, item.ExplicitEndsAtUtc, item.ExplicitNextStartUtc);
        }

        // Without daily times only the explicit values can be reported, and the row is never
        // active.
        if (item.DailyTimes.Count == 0)
        {
            return (false, item.ExplicitEndsAtUtc, item.ExplicitNextStartUtc);
        }

        // A duration of zero or less counts as 15 minutes, so an occurrence still has a window.
        TimeSpan duration = item.Duration > TimeSpan.Zero ? item.Duration : TimeSpan.FromMinutes(15);
        // An empty day list means every day is allowed.
        HashSet<DayOfWeek>? allowedDays = item.AllowedDays.Count > 0 ? [.. item.AllowedDays] : null;
        DateOnly localToday = DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(utcNow, timeZone));
        bool active = false;
        DateTime? activeEnd = null;
        // The search starts from any explicit next start, so an earlier explicit value wins over
        // computed ones.
        DateTime? next = item.ExplicitNextStartUtc;

        // Day -1 catches an occurrence that started yesterday and is still running. For example,
        // 23:30 local with 60 minutes is active at 00:10 today. Going 8 days ahead makes sure a
        // once-a-week day limit still finds a next start.
        for (int offset = -1; offset <= 8; offset++)
        {
            DateOnly day = localToday.AddDays(offset);
            if (allowedDays is not null && !allowedDays.Contains(day.DayOfWeek)) continue;

            foreach (TimeOnly time in item.DailyTimes)
            {
                DateTime start = ToUtcWallClock(day, time, timeZone);
                DateTime end = start + duration;
                // Start is inclusive and end is exclusive. If windows overlap, the end of the last
                // match in loop order is kept.
                if (utcNow >= start && utcNow < end)
                {
                    active = true;
                    activeEnd = end;
                }

                // Only strictly future starts count, so an occurrence starting exactly now is
                // active but not "next".
                if (start > utcNow && (!next.HasValue || start < next.Value))
                {
                    next = start;
                }
            }
        }

        // With no active occurrence, the explicit end is passed through unchanged.
        return (active, activeEnd ?? item.ExplicitEndsAtUtc, next);
    }

    /// <summary>
    /// Maps a local date and time in the zone to one UTC instant.
    /// </summary>
    private static DateTime ToUtcWallClock(DateOnly day, TimeOnly time, TimeZoneInfo timeZone)
    {
        DateTime local = day.ToDateTime(time, DateTimeKind.Unspecified);
        // A time inside a spring-forward gap does not exist locally, so it moves on a minute at a
        // time to the first valid minute, e.g. 02:30 in a 02:00–03:00 gap becomes 03:00.
        while (timeZone.IsInvalidTime(local))
        {
            local = local.AddMinutes(1);
        }

        if (timeZone.IsAmbiguousTime(local))
        {
            // A repeated local hour has two offsets, and subtracting the larger one gives the
            // earlier instant. With +11:00 and +10:00, 02:30 minus 11 h is chosen.
            TimeSpan offset = timeZone.GetAmbiguousTimeOffsets(local).Max();
            return DateTime.SpecifyKind(local - offset, DateTimeKind.Utc);
        }

        return TimeZoneInfo.ConvertTimeToUtc(local, timeZone);
    }
}
