namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Validates whether a walk request of a player may be performed.
/// </summary>
[PlugInPoint("Walk request validation", "Validates whether a walk request of a player may be performed.")]
[System.Runtime.InteropServices.GuidAttribute("90D91C0D-5E7D-4908-A9C6-D18A4C4EEA04")]
public interface IWalkRequestValidationPlugIn
{
    /// <summary>
    /// Executed before a walk request of a player is performed by the server.
    /// </summary>
    /// <param name="player">The player whose walk request is validated.</param>
    /// <param name="steps">The walking steps of the players walk request.</param>
    /// <param name="eventArgs">The event arguments.</param>
    ValueTask ValidateWalkRequestAsync(Player player, Memory<WalkingStep> steps, WalkRequestValidationArgs eventArgs);
}
