using System.ComponentModel;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which are called when a player is about to enter a warp gate, or to warp to a gate by the warp command (warp list).
/// They can deny the entrance, e.g. while an event map is closed.
/// </summary>
[PlugInPoint("Warp gate entering", "Plugins which are called when a player is about to enter a warp gate, or to warp to a gate by the warp command (warp list). They can deny the entrance, e.g. while an event map is closed.")]
[System.Runtime.InteropServices.GuidAttribute("3F6C2B1E-9A47-4D8B-B5E2-7C0D1A9E4F36")]
public interface IWarpGateEnteringPlugIn
{
    /// <summary>
    /// Executed when a player enters a warp gate, or warps to a gate by the warp command.
    /// </summary>
    /// <param name="player">The player which is about to enter, or warp to the gate.</param>
    /// <param name="targetGate">The gate the player is about to enter, or warp to.</param>
    /// <param name="eventArgs">The event arguments. When <see cref="CancelEventArgs.Cancel"/> is set to <c>true</c>,
    /// the entrance is denied and the player remains on the map. The reason is explained
    /// per system message.</param>
    ValueTask WarpGateEnteringAsync(Player player, ExitGate targetGate, CancelEventArgs eventArgs);
}
