namespace RENVOLOR.GameLogic.PlugIns.BugReports;

/// <summary>
/// One player's bug report.
/// </summary>
public sealed class BugReport
{
    public string Id { get; set; } = string.Empty;          // "B17" - per-host sequence
    public string Login { get; set; } = string.Empty;       // games login (owner)
    public string Character { get; set; } = string.Empty;
    public string Server { get; set; } = string.Empty;
    public string Place { get; set; } = string.Empty;       // where it happened
    public string Category { get; set; } = "other";
    public string Text { get; set; } = string.Empty;
    public string Info { get; set; } = string.Empty;        // auto-collected environment
    public DateTime CreatedUtc { get; set; }
    public BugReportStatus Status { get; set; } = BugReportStatus.New;
    public string? DuplicateOf { get; set; }                // reports use their stable report Id
    public string? Reply { get; set; }                      // admin's note to the player
    public DateTime? ReplyUtc { get; set; }
    public bool Seen { get; set; } = true;                  // player's view has shown the latest state
    public int RewardGiven { get; set; }                    // reward paid for a good report
    public DateTime? QueuedUtc { get; set; }
    public DateTime? ForwardedUtc { get; set; }
}

public static class BugReportEngine
{
    /// <summary>Minimum characters for a worthwhile report.</summary>
    public const int MinTextLength = 10;
    /// <summary>The collected environment, bounded so a report stays readable.</summary>
    public const int MaxInfoLength = 2000;

    /// <summary>The fixed palette of categories.</summary>
    public static readonly IReadOnlyList<string> Categories =
        ["display", "skill", "item", "quest", "connection", "cheating", "other"];

    /// <summary>The category used for PvP abuse / rule-evasion reports.</summary>
    public const string CheatingCategory = "cheating";

    /// <summary>
    /// PvP abuse and rule-evasion reports stay on this server and earn no reward.
    /// </summary>
    public static bool IsCheatingReport(BugReport? report) =>
        string.Equals(report?.Category, CheatingCategory, StringComparison.Ordinal);

    /// <summary>Only genuine non-PvP bug reports may trigger a reward.</summary>
    public static bool EarnsBugReward(BugReport? report) => !IsCheatingReport(report);

    /// <summary>Whether a report may leave the one game server that received it.
    /// Abuse/rule-evasion reports are deliberately same-server only.</summary>
    public static bool MayBeForwarded(BugReport? report) => !IsCheatingReport(report);

    /// <summary>Submit a report: validated, capped per player per day (Sydney
    /// day), bounded text.  Returns the stored report, or a bilingual reason not to.</summary>
    public static (BugReport? Report, string? ErrorEn, string? ErrorVi) Submit(
        BugReportStoreData data, BugReport report, BugReportsConfiguration configuration,
        DateTime nowUtc, TimeZoneInfo sydney)
    {
        ArgumentNullException.ThrowIfNull(data);
        ArgumentNullException.ThrowIfNull(report);

        // This is never below MinTextLength, so the cut below cannot shorten an accepted text
        // under the minimum.
        int maxText = Math.Max(MinTextLength, configuration.MaxTextLength);
        string text = (report.Text ?? string.Empty).Trim();
        if (text.Length < MinTextLength)
        {
            return (null,
                $"Please describe the bug in at least {MinTextLength} characters.",
                $"Hãy mô tả lỗi ít nhất {MinTextLength} ký tự.");
        }

        DateOnly today = DayOf(nowUtc, sydney);
        // All of the account's reports count, cheating ones too, and logins match
        // case-insensitively. Days are Sydney dates: 13:30 UTC is 23:30 the same day at UTC+10 but
        // 00:30 the next day at UTC+11.
        int alreadyToday = data.Reports.Count(r =>
            string.Equals(r.Login, report.Login, StringComparison.OrdinalIgnoreCase)
            && DayOf(r.CreatedUtc, sydney) == today);
        if (alreadyToday >= configuration.DailyLimitPerAccount)
        {
            return (null,
                $"You sent {alreadyToday} bug reports today; you can send more tomorrow (Sydney time).",
                $"Hôm nay bạn đã gửi {alreadyToday} báo lỗi; ngày mai (giờ Sydney) bạn gửi tiếp được.");
        }

        // Text was trimmed before both the length check and this cut, so surrounding spaces never
        // count.
        report.Text = text.Length > maxText ? text[..maxText] : text;
        report.Info = report.Info.Length > MaxInfoLength ? report.Info[..MaxInfoLength] : report.Info;
        // Category matching is ordinal and case-sensitive, so "Display" becomes other. The
        // cheating check below runs on the result.
        report.Category = Categories.Contains(report.Category) ? report.Category : "other";
        if (IsCheatingReport(report))
            report.Info = string.Empty; // never retain collected diagnostics for abuse reports
        // The counter is post-incremented: a counter of 17 gives B17 and leaves 18.
        report.Id = $"B{data.NextNumber++}";
        report.CreatedUtc = nowUtc;
        report.Status = BugReportStatus.New;
        // Seen starts true so a fresh report is not handed back by TakeUnseen.
        report.Seen = true;
        data.Reports.Add(report);
        return IsCheatingReport(report)
            ? (report,
                "Thank you! Your report " + report.Id + " was sent to this server's admins only.",
                "Cảm ơn bạn! Báo cáo " + report.Id + " chỉ được gửi tới Ban quản trị của server này.")
            : (report,
                "Thank you! Your bug report " + report.Id + " was sent to the server's owner.",
                "Cảm ơn bạn! Báo lỗi " + report.Id + " đã được gửi tới chủ server.");
    }

    /// <summary>This account's own reports, newest first.</summary>
    public static List<BugReport> Mine(BugReportStoreData data, string login, int count = 20) =>
        data.Reports
            .Where(r => string.Equals(r.Login, login, StringComparison.OrdinalIgnoreCase))
            .Reverse()
            .Take(count)
            .ToList();

    /// <summary>Reports this account may still file today (Sydney day).</summary>
    public static int LeftToday(BugReportStoreData data, string login,
        BugReportsConfiguration configuration, DateTime nowUtc, TimeZoneInfo sydney)
    {
        DateOnly today = DayOf(nowUtc, sydney);
        int used = data.Reports.Count(r =>
            string.Equals(r.Login, login, StringComparison.OrdinalIgnoreCase)
            && DayOf(r.CreatedUtc, sydney) == today);
        // The result is clamped at zero when the limit is lower than what was already sent today.
        return Math.Max(0, configuration.DailyLimitPerAccount - used);
    }

    /// <summary>
    /// Set a report's status; a duplicate must name another existing report.
    /// A changed status is shown to the player again.
    /// </summary>
    public static BugReport? SetStatus(BugReportStoreData data, string? id, BugReportStatus status,
        string? duplicateOf = null)
    {
        BugReport? report = Find(data, id);
        if (report is null)
            return null;

        // A duplicate must point at a different existing report. Otherwise null is returned and
        // nothing changes.
        if (status == BugReportStatus.Duplicate)
        {
            BugReport? original = Find(data, duplicateOf);
            if (original is null || ReferenceEquals(original, report))
                return null;
        }

        // Only a real change is shown to the player again. Setting the same status keeps Seen as
        // it was.
        if (report.Status != status)
            report.Seen = false;
        report.Status = status;
        // This stores the found report's own Id, so " b3 " is kept as B3. Other statuses clear the
        // link.
        report.DuplicateOf = status == BugReportStatus.Duplicate ? Find(data, duplicateOf)!.Id : null;
        return report;
    }

    /// <summary>Store the admin's note to the player; empty notes are refused.</summary>
    public static BugReport? Reply(BugReportStoreData data, string? id, string? text, DateTime nowUtc)
    {
        BugReport? report = Find(data, id);
        if (report is null || string.IsNullOrWhiteSpace(text))
            return null;
        // A new note replaces the previous one and is always shown again, even when the text is
        // unchanged.
        report.Reply = text.Trim();
        report.ReplyUtc = nowUtc;
        report.Seen = false;
        return report;
    }

    /// <summary>Unseen admin notes/status changes for one account; marks them seen.</summary>
    public static List<BugReport> TakeUnseen(BugReportStoreData data, string login)
    {
        // The list is built before marking, so each update is returned once and not again.
        List<BugReport> updated = data.Reports
            .Where(r => !r.Seen && string.Equals(r.Login, login, StringComparison.OrdinalIgnoreCase))
            .ToList();
        updated.ForEach(r => r.Seen = true);
        return updated;
    }

    /// <summary>
    /// Ids are trimmed and compared case-insensitively. A blank or null id finds nothing.
    /// </summary>
    public static BugReport? Find(BugReportStoreData data, string? id) =>
        string.IsNullOrWhiteSpace(id)
            ? null
            : data.Reports.FirstOrDefault(r => string.Equals(r.Id, id.Trim(),
                StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// SpecifyKind treats stored times as UTC. ConvertTimeFromUtc throws on a Local kind.
    /// </summary>
    private static DateOnly DayOf(DateTime utc, TimeZoneInfo sydney) =>
        DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(
            DateTime.SpecifyKind(utc, DateTimeKind.Utc), sydney));
}
