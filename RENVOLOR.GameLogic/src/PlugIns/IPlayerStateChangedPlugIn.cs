namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Is called when a player state got changed.
/// </summary>
[PlugInPoint("Player state changed", "Is called when a player state got changed.")]
[System.Runtime.InteropServices.GuidAttribute("7AB20179-753F-423C-94F7-16DB03D4D046")]
public interface IPlayerStateChangedPlugIn
{
    /// <summary>
    /// Executed when the state of the player was changed.
    /// </summary>
    /// <param name="player">The player whos state was changed.</param>
    /// <param name="previousState">The previous state the player had.</param>
    /// <param name="currentState">The new state the player has.</param>
    ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState);
}
