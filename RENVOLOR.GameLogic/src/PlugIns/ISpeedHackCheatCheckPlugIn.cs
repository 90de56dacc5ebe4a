using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when speed hack cheat check.
/// </summary>
[PlugInPoint("Speed hack cheat check", "Plug-ins which are called when speed hack cheat check.")]
[System.Runtime.InteropServices.Guid("34140BCC-44E6-23E8-C35B-86E60E2D5D06")]
public interface ISpeedHackCheatCheckPlugIn
{
    /// <summary>
    /// Is called when speed hack cheat check.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="steps">The steps.</param>
    /// <param name="eventArgs">The event args.</param>
    ValueTask WalkCheatCheckAsync(Player player, Memory<WalkingStep> steps, SpeedHackCheckEventArgs eventArgs);

    /// <summary>
    /// Is called when speed hack cheat check.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="eventArgs">The event args.</param>
    ValueTask AttackCheatCheckAsync(Player player, SpeedHackCheckEventArgs eventArgs);

    /// <summary>
    /// Is called when speed hack cheat check.
    /// </summary>
    /// <param name="player">The player.</param>
    ValueTask ResetMovementStateAsync(Player player);
}
