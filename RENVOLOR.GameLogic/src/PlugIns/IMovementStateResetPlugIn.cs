namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which need to reset their movement-related state, e.g. after a teleport.
/// </summary>
[PlugInPoint("Movement state reset", "Plugins which need to reset their movement-related state, e.g. after a teleport.")]
[System.Runtime.InteropServices.GuidAttribute("B8ED165D-4A63-4D24-864B-738673D82A95")]
public interface IMovementStateResetPlugIn
{
    /// <summary>
    /// Resets the player's movement-related state, e.g. remembered and buffered walks.
    /// </summary>
    /// <param name="player">The player whose movement-related state should be reset.</param>
    ValueTask ResetMovementStateAsync(Player player);
}
