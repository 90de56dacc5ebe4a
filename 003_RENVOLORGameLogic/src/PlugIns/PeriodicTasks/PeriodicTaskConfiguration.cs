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
}
