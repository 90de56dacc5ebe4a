using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// A period of the weekly castle siege schedule in which one state applies.
/// </summary>
/// <param name="State">The state of the period.</param>
/// <param name="StartUtc">The start of the period.</param>
/// <param name="EndUtc">The end of the period, which is the start of the next one.</param>
public sealed record CastleSiegeSchedulePeriod(CastleSiegeState State, DateTime StartUtc, DateTime EndUtc);

/// <summary>
/// The weekly schedule of the castle siege. Each entry starts its state at its day and time of the week
/// (in the server's time zone); the state lasts until the next entry starts.
/// </summary>
public sealed class CastleSiegeSchedule
{
    private readonly IReadOnlyList<CastleSiegeStateScheduleEntry> entries;

    private readonly TimeZoneInfo timeZone;

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeSchedule"/> class.
    /// </summary>
    /// <param name="entries">The schedule entries.</param>
    /// <param name="timeZone">The time zone in which the entries are meant.</param>
    public CastleSiegeSchedule(IEnumerable<CastleSiegeStateScheduleEntry> entries, TimeZoneInfo timeZone)
    {
        this.entries = entries.OrderBy(MinuteOfWeek).ToList();
        this.timeZone = timeZone;
    }

    /// <summary>
    /// Gets the period which applies at the given time; <c>null</c> if the schedule is empty.
    /// </summary>
    /// <param name="utcNow">The time.</param>
    /// <returns>The period.</returns>
    public CastleSiegeSchedulePeriod? GetPeriodAt(DateTime utcNow) =>
        this.GetPeriodsAround(utcNow).LastOrDefault(period => period.StartUtc <= utcNow && period.EndUtc > utcNow);

    /// <summary>
    /// Finds the period of the state which applies at the given time, or else the next one of that state.
    /// </summary>
    /// <param name="state">The state.</param>
    /// <param name="utcNow">The time.</param>
    /// <returns>The period; <c>null</c> if the schedule has none of that state.</returns>
    public CastleSiegeSchedulePeriod? FindPeriod(CastleSiegeState state, DateTime utcNow) =>
        this.GetPeriodsAround(utcNow).FirstOrDefault(period => period.State == state && period.EndUtc > utcNow);

    private static int MinuteOfWeek(CastleSiegeStateScheduleEntry entry) => ((int)entry.DayOfWeek * 24 * 60) + (entry.Hour * 60) + entry.Minute;

    private List<CastleSiegeSchedulePeriod> GetPeriodsAround(DateTime utcNow)
    {
        var periods = new List<CastleSiegeSchedulePeriod>();
        if (this.entries.Count == 0)
        {
            return periods;
        }

        var local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcNow, DateTimeKind.Utc), this.timeZone);
        var weekStart = local.Date.AddDays(-(int)local.DayOfWeek);
        var starts = new List<(DateTime StartUtc, CastleSiegeState State)>();
        for (var week = -1; week <= 1; week++)
        {
            foreach (var entry in this.entries)
            {
                var start = weekStart.AddDays(7 * week).AddMinutes(MinuteOfWeek(entry));
                starts.Add((this.ToUtc(start), entry.State));
            }
        }

        for (var i = 0; i < starts.Count - 1; i++)
        {
            periods.Add(new CastleSiegeSchedulePeriod(starts[i].State, starts[i].StartUtc, starts[i + 1].StartUtc));
        }

        return periods;
    }

    private DateTime ToUtc(DateTime local)
    {
        var unspecified = DateTime.SpecifyKind(local, DateTimeKind.Unspecified);
        if (this.timeZone.IsInvalidTime(unspecified))
        {
            unspecified = unspecified.AddHours(1);
        }

        return TimeZoneInfo.ConvertTimeToUtc(unspecified, this.timeZone);
    }
}
