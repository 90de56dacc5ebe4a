using RENVOLOR.GameLogic.PlugIns.Timetable;

namespace RENVOLOR.GameLogic.PlugIns.EventAlerts;

/// <summary>
/// One outbound alert candidate (bilingual) flowing through Web Push + Discord delivery.
/// </summary>
public sealed record EventAlertCandidate(
    string SentKey,
    string CategoryKey,
    string TitleEn,
    string TitleVi,
    string BodyEn,
    string BodyVi);

/// <summary>
/// Pure decision logic for push/Discord event alerts: given the configuration,
/// the persistent sent-log, and a timetable snapshot, determine which alerts are
/// due right now. No network, no store writes, no clock of its own — fully unit-testable.
/// </summary>
public static class EventAlertsEngine
{
    private static readonly TimeSpan ToleranceWindow = TimeSpan.FromSeconds(45);

    /// <summary>
    /// Maps a TimetableComputedEntry to a stable subscription category key.
    /// </summary>
    public static string ClassifyCategoryKey(TimetableComputedEntry entry)
    {
        string id = entry.Id?.ToLowerInvariant() ?? string.Empty;

        // Checks run in this order and the first match wins. An id containing both "chaos" and
        // "boss" becomes chaos_castle.
        if (id.Contains("blood", StringComparison.Ordinal)) { return "blood_castle"; }
        if (id.Contains("devil", StringComparison.Ordinal)) { return "devil_square"; }
        if (id.Contains("chaos", StringComparison.Ordinal)) { return "chaos_castle"; }
        if (id.StartsWith("arena-", StringComparison.Ordinal)) { return "arena"; }

        if (string.Equals(entry.Category, "boss", StringComparison.OrdinalIgnoreCase) ||
            id.Contains("boss", StringComparison.Ordinal))
        {
            return "world_boss";
        }

        if (string.Equals(entry.Category, "invasion", StringComparison.OrdinalIgnoreCase))
        {
            return "invasion";
        }

        // Anything left over uses its lowercased id as the category, or "event" when the id is
        // empty.
        return id.Length > 0 ? id : "event";
    }

    /// <summary>
    /// Returns whether a given subscription should receive an alert for the given category.
    /// </summary>
    public static bool MatchesSubscription(EventAlertSubscription subscription, string categoryKey)
    {
        // A subscription with no categories receives every alert, just like "all".
        if (subscription.Events is null || subscription.Events.Count == 0)
        {
            return true;
        }

        return subscription.Events.Any(
            e => string.Equals(e, "all", StringComparison.OrdinalIgnoreCase) ||
                 string.Equals(e, categoryKey, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Evaluates the snapshot for alerts due at <paramref name="utcNow"/>: reminders within
    /// "start soon" lead window (<paramref name="config"/>.LeadTimeMinutes), plus
    /// start-moment notices for active events.
    /// </summary>
    public static IReadOnlyList<EventAlertCandidate> CollectDueAlerts(
        EventAlertsConfiguration config,
        EventAlertStore store,
        TimetableSnapshot snapshot,
        DateTime utcNow)
    {
        if (!config.Enabled)
        {
            return Array.Empty<EventAlertCandidate>();
        }

        List<EventAlertCandidate> results = new();

        // Clamped to 0..30. A lead of 0 turns off "starting soon" reminders entirely.
        int lead = Math.Clamp(config.LeadTimeMinutes, 0, 30);
        TimeZoneInfo sydney = ResolveSydneyZone();

        foreach (TimetableComputedEntry entry in snapshot.Entries)
        {
            string category = ClassifyCategoryKey(entry);

            // "Starting soon" reminder: only for inactive (upcoming) entries that have a next start in the window.
            if (lead > 0 && !entry.IsActive && entry.NextStartUtc.HasValue)
            {
                DateTime nextStart = entry.NextStartUtc.Value;
                TimeSpan delta = nextStart - utcNow;
                TimeSpan leadSpan = TimeSpan.FromMinutes(lead);

                // Fire once as the moment crosses (lead - window) / (lead + window).
                if (delta > TimeSpan.Zero && delta <= leadSpan + ToleranceWindow && delta >= leadSpan - ToleranceWindow)
                {
                    // The key holds the occurrence's start minute and the lead. Changing
                    // LeadTimeMinutes therefore allows a second reminder for the same occurrence.
                    string sentKey = $"{entry.Id}:{ToEpochMinute(nextStart)}:soon:{lead}";
                    if (!store.HasSent(sentKey))
                    {
                        // Rounded up with a floor of 1. With 4 min 20 s left this shows 5, and
                        // with 10 s left it shows 1.
                        int minutesLeft = Math.Max(1, (int)Math.Ceiling(delta.TotalMinutes));
                        string sydneyTime = FormatSydneyTime(nextStart, sydney);
                        results.Add(new EventAlertCandidate(
                            SentKey: sentKey,
                            CategoryKey: category,
                            TitleEn: $"Starting Soon: {entry.NameEn}",
                            TitleVi: $"Sắp diễn ra: {entry.NameVi}",
                            BodyEn: $"Starts in ~{minutesLeft} min ({sydneyTime} Sydney) — {entry.MapsEn}.",
                            BodyVi: $"Bắt đầu sau ~{minutesLeft} phút ({sydneyTime} giờ Sydney) — {entry.MapsVi}."));
                    }
                }
            }

            // Start-moment notice: first time the entry is active (once per occurrence).
            if (config.RemindAtStart && entry.IsActive)
            {
                DateTime start = entry.NextStartUtc ?? utcNow;
                // An active occurrence is keyed by its start minute, so it gets a single start
                // notice no matter how many ticks see it active. Without a known start it is keyed
                // by id alone, and a notice sent within the entry's duration counts as its own.
                string sentKey = entry.NextStartUtc.HasValue ? $"{entry.Id}:{ToEpochMinute(start)}:start" : $"{entry.Id}:start";
                TimeSpan run = TimeSpan.FromMinutes(entry.DurationMinutes > 0 ? entry.DurationMinutes : 15);
                bool sent = entry.NextStartUtc.HasValue
                    ? store.HasSent(sentKey)
                    : store.ListLogs().Any(l => string.Equals(l.SentKey, sentKey, StringComparison.Ordinal) && utcNow - l.SentAtUtc < run);
                if (!sent)
                {
                    string sydneyTime = FormatSydneyTime(utcNow, sydney);
                    results.Add(new EventAlertCandidate(
                        SentKey: sentKey,
                        CategoryKey: category,
                        TitleEn: $"Active Now: {entry.NameEn}",
                        TitleVi: $"Đang mở: {entry.NameVi}",
                        BodyEn: $"Now open ({sydneyTime} Sydney) — {entry.MapsEn}!",
                        BodyVi: $"Đã mở ({sydneyTime} giờ Sydney) — {entry.MapsVi}!"));
                }
            }
        }

        return results;
    }

    private static long ToEpochMinute(DateTime utc)
    {
        long seconds = new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeSeconds();
        // Integer division floors to whole minutes, so 90 s after the epoch gives minute 1.
        return seconds / 60;
    }

    private static TimeZoneInfo ResolveSydneyZone()
    {
        string[] ids = { "Australia/Sydney", "AUS Eastern Standard Time" };
        foreach (string id in ids)
        {
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(id);
            }
            catch (TimeZoneNotFoundException)
            {
            }
        }

        // If neither the IANA nor the Windows zone id exists on this host, times are formatted in
        // UTC.
        return TimeZoneInfo.Utc;
    }

    private static string FormatSydneyTime(DateTime utc, TimeZoneInfo tz)
    {
        DateTime local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), tz);
        return local.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
    }
}
