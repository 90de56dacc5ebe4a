namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// Defines the state of a periodic task.
/// </summary>
public enum PeriodicTaskState : byte
{
    /// <summary>
    /// Indicates that a periodic task has not started his advancement.
    /// </summary>
    NotStarted,
    /// <summary>
    /// Indicates that the periodic task is prepared, e.g. rearmed after its execution.
    /// </summary>
    Prepared,
    /// <summary>
    /// Indicates that a periodic task is currently running.
    /// </summary>
    Started
}
