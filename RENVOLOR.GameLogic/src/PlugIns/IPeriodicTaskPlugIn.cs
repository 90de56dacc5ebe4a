using System.Runtime.InteropServices;
namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Is called in an periodic interval.
/// </summary>
[PlugInPoint("Periodic Tasks", "Is called in an periodic interval.")]
[GuidAttribute("A890CEB1-6EA7-49A1-8099-6FF52D33DC64")]
public interface IPeriodicTaskPlugIn
{
    /// <summary>
    /// Executed when the periodic task is executed.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    ValueTask ExecuteTaskAsync(GameContext gameContext);

    /// <summary>
    /// Called when a user or plugin forced the execution of the periodic task.
    /// </summary>
    void ForceStart();
}
