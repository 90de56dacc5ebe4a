using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// What the Payments page shows on its first open, with no search: the credited money of the last 30 days,
/// the credited money per day, and how many deposits sit pending or were refused. Built from the plug-in's log of top-ups.
/// </summary>
/// <remarks>
/// The totals are coins and VND both, and kept apart: a coin is never turned into a VND figure.
/// </remarks>
internal sealed record PaymentsSummary(long CreditedVnd30Days, long CreditedCoins30Days,
    int CreditedCount30Days, long CreditedVndAll, int PendingCount, int RejectedCount,
    IReadOnlyList<PaymentsDay> Days)
{
    /// <summary>Nothing to show yet: a zero count and no day, so the page says so rather than summing into nothing.</summary>
    public static PaymentsSummary Empty { get; } = new(0, 0, 0, 0, 0, 0, Array.Empty<PaymentsDay>());

    /// <summary>The method every day row is recorded under.</summary>
    public const string BankMethod = "bank";

    /// <summary>Totals the top-up log, counting what was actually credited in the last 30 days.</summary>
    /// <param name="topUps">Every top-up the plug-in remembers, credited, pending and rejected.</param>
    /// <param name="zone">The server's clock, so a "day" starts at the server's midnight rather than UTC's.</param>
    /// <param name="nowUtc">The clock the 30 days are counted from, read once by the caller rather than per entry.</param>
    public static PaymentsSummary From(
        IEnumerable<BankTopUpPending> topUps, TimeZoneInfo zone, DateTime nowUtc)
    {
        // The log is read into a list once, because it is walked several times below.
        var all = topUps.ToList();
        var credited = all.Where(t => t.Status == BankTopUpPendingStatus.Credited).ToList();
        // This is a rolling window of 30 × 24 hours back from nowUtc, not one counted from a local
        // midnight.
        var since = nowUtc.AddDays(-30);
        // An entry with no done time counts by its creation time. An entry exactly at the cut-off
        // is included.
        var recent = credited.Where(t => (t.DoneUtc ?? t.CreatedUtc) >= since).ToList();

        // A daily chart of the credited days, latest first, each row by its server-local date.
        var days = credited
            .GroupBy(t => DateOnly.FromDateTime(
                TimeZoneInfo.ConvertTimeFromUtc(
                    DateTime.SpecifyKind(t.DoneUtc ?? t.CreatedUtc, DateTimeKind.Utc), zone)))
            .OrderByDescending(g => g.Key)
            .Select(g => new PaymentsDay(g.Key, BankMethod, g.Count(),
                g.Sum(t => t.AmountVnd), g.Sum(t => t.Coins)))
            .ToList();

        // Days and CreditedVndAll cover every credited entry, not just the UTC window, so the
        // server-local chart need not add up to the 30-day totals. Pending is judged by IsOpen at
        // nowUtc, not by Status.
        return new PaymentsSummary(
            recent.Sum(t => t.AmountVnd), recent.Sum(t => t.Coins), recent.Count,
            credited.Sum(t => t.AmountVnd), all.Count(t => t.IsOpen(nowUtc)),
            all.Count(t => t.Status == BankTopUpPendingStatus.Rejected), days);
    }
}
