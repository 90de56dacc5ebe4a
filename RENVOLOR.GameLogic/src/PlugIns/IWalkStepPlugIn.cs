namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which are called when a player performed a walk step on the game map.
/// </summary>
[PlugInPoint("Walk step", "Plugins which are called when a player performed a walk step on the game map.")]
[System.Runtime.InteropServices.GuidAttribute("E89F3D6D-5C1D-4B3C-8E5B-2C1D9A7F4A61")]
public interface IWalkStepPlugIn
{
    /// <summary>
    /// Executed when the player performed a walk step.
    /// </summary>
    /// <param name="player">The player who performed the walk step.</param>
    /// <param name="step">The walking step the player performed.</param>
    /// <param name="stepDelay">The delay between the previous walking step and this one.</param>
    void WalkStepPerformed(Player player, WalkingStep step, TimeSpan stepDelay);
}
