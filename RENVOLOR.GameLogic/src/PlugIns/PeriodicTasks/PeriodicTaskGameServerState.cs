namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// The state of a periodic task on one game server: where in its run the task is, and when the run started.
/// </summary>
public class PeriodicTaskGameServerState
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PeriodicTaskGameServerState"/> class.
    /// </summary>
    /// <param name="context">The game context of the server.</param>
    public PeriodicTaskGameServerState(IGameContext context)
    {
        this.Context = context;
    }

    /// <summary>
    /// Gets the game context of the server.
    /// </summary>
    public IGameContext Context { get; }

    /// <summary>
    /// Gets or sets the state of the current run.
    /// </summary>
    public PeriodicTaskState State { get; set; }

    /// <summary>
    /// Gets or sets the point in time (UTC) at which the current run was prepared.
    /// </summary>
    public DateTime PreparedAtUtc { get; set; }

    /// <summary>
    /// Gets or sets the point in time (UTC) at which the current run started.
    /// </summary>
    public DateTime StartedAtUtc { get; set; }

    /// <summary>
    /// Gets or sets the start time of the timetable which was run last, so that a run starts once per time.
    /// </summary>
    public DateTime? LastScheduledStartUtc { get; set; }
}
