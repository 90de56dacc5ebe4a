using System.ComponentModel;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which can prevent a player from being teleported by a skill to a target on the same map.
/// </summary>
[PlugInPoint("Player teleport restriction", "Plugins which can prevent a player from being teleported by a skill to a target on the same map.")]
[System.Runtime.InteropServices.GuidAttribute("54B6C467-417E-48A4-A3F2-C2345E8BCA29")]
public interface IPlayerTeleportRestrictionPlugIn
{
    /// <summary>
    /// Executed before a player is teleported by a skill to a target on the same map.
    /// </summary>
    /// <param name="player">The player which shall be teleported.</param>
    /// <param name="target">The teleport target.</param>
    /// <param name="eventArgs">The event arguments. When <see cref="CancelEventArgs.Cancel"/> is set to <c>true</c>,
    /// the teleport is prevented. The player also receives an 'Invalid Coordinates' message.</param>
    void CheckTeleport(Player player, Point target, CancelEventArgs eventArgs);
}
