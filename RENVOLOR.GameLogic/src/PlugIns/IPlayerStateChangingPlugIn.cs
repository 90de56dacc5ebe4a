using RENVOLOR.GameLogic.StateMachine;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Is called when a player state changes.
/// </summary>
[PlugInPoint("Player state changing", "Is called when a player state changes.")]
[System.Runtime.InteropServices.GuidAttribute("DF9A11EE-6494-48BD-9B04-9413A24DF0D7")]
public interface IPlayerStateChangingPlugIn
{
    /// <summary>
    /// Executed before the player state changes.
    /// </summary>
    /// <param name="player">The player whos state changing.</param>
    /// <param name="eventArgs">The event arguments.</param>
    ValueTask PlayerStateChangingAsync(Player player, StateChangeEventArgs eventArgs);
}
