namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// The configuration of a periodic task: the times of day it starts at and how long it runs.
/// </summary>
public class PeriodicTaskConfiguration
{
    /// <summary>
    /// Gets or sets the times of day at which the task starts.
    /// </summary>
    public ICollection<TimeOnly> Timetable { get; set; } = new List<TimeOnly>();

    /// <summary>
    /// Gets or sets how long the task runs after its start.
    /// </summary>
    public TimeSpan TaskDuration { get; set; } = TimeSpan.FromMinutes(5);

    /// <summary>
    /// Gets or sets the time between the message announcing the start and the start itself.
    /// </summary>
    public TimeSpan PreStartMessageDelay { get; set; } = TimeSpan.FromSeconds(3);

    /// <summary>
    /// Gets or sets the ids of the game servers on which the task runs; empty for all servers.
    /// </summary>
    public List<byte> GameServerIds { get; set; } = [];

    /// <summary>
    /// Determines whether the task runs on the given game server.
    /// </summary>
    /// <param name="serverId">The id of the game server.</param>
    /// <returns><c>true</c> if the task runs there.</returns>
    public bool IsEnabledOnServer(byte serverId) => this.GameServerIds.Count == 0 || this.GameServerIds.Contains(serverId);

    /// <summary>
    /// Generates the times of a day, from <paramref name="start"/> on, in steps of <paramref name="interval"/>.
    /// </summary>
    /// <param name="interval">The time between two starts.</param>
    /// <param name="start">The first time of the day.</param>
    /// <returns>The times of the day, up to midnight.</returns>
    public static IEnumerable<TimeOnly> GenerateTimeSequence(TimeSpan interval, TimeOnly start = default)
    {
        for (var time = start.ToTimeSpan(); time < TimeSpan.FromDays(1); time += interval)
        {
            yield return TimeOnly.FromTimeSpan(time);
        }
    }

    /// <summary>
    /// Gets the next start after <paramref name="utcNow"/>, in UTC; <c>null</c> without a timetable.
    /// </summary>
    /// <param name="utcNow">The current time, in UTC.</param>
    /// <param name="timeZone">The time zone of the timetable.</param>
    /// <returns>The next start.</returns>
    public DateTime? GetNextStartUtc(DateTime utcNow, TimeZoneInfo timeZone)
        => this.Timetable.Count == 0 ? null : this.Timetable.Select(time => GetOccurrenceUtc(time, utcNow, timeZone, next: true)).Min();

    /// <summary>
    /// Determines whether the latest start of the timetable fell within <paramref name="tolerance"/> before
    /// <paramref name="utcNow"/> and was not taken yet on this server; if so, it is marked as taken.
    /// </summary>
    /// <param name="state">The state of the task on the game server.</param>
    /// <param name="utcNow">The current time, in UTC.</param>
    /// <param name="timeZone">The time zone of the timetable.</param>
    /// <param name="tolerance">How late a start may still be taken.</param>
    /// <returns><c>true</c> if the task starts now.</returns>
    public bool IsScheduledStartDue(PeriodicTaskGameServerState state, DateTime utcNow, TimeZoneInfo timeZone, TimeSpan tolerance)
    {
        if (this.Timetable.Count == 0)
        {
            return false;
        }

        var last = this.Timetable.Select(time => GetOccurrenceUtc(time, utcNow, timeZone, next: false)).Max();
        if (utcNow - last > tolerance || state.LastScheduledStartUtc == last)
        {
            return false;
        }

        state.LastScheduledStartUtc = last;
        return true;
    }

    private static DateTime GetOccurrenceUtc(TimeOnly time, DateTime utcNow, TimeZoneInfo timeZone, bool next)
    {
        var localNow = TimeZoneInfo.ConvertTimeFromUtc(utcNow, timeZone);
        var local = DateTime.SpecifyKind(localNow.Date + time.ToTimeSpan(), DateTimeKind.Unspecified);
        if (next && local <= localNow)
        {
            local = local.AddDays(1);
        }
        else if (!next && local > localNow)
        {
            local = local.AddDays(-1);
        }

        return TimeZoneInfo.ConvertTimeToUtc(local, timeZone);
    }
}
