namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// A periodic plugin which plans its own next start, e.g. a daily event which starts at a configured
/// time every day.
/// </summary>
public interface IScheduledPlugIn
{
    /// <summary>
    /// Returns the next start in UTC which comes this day or later, or null if none is planned.
    /// </summary>
    /// <param name="utcNow">The current UTC time.</param>
    /// <param name="serverTimeZone">The server time zone the start times are configured in.</param>
    DateTime? GetNextStartUtc(DateTime utcNow, TimeZoneInfo serverTimeZone);
}
