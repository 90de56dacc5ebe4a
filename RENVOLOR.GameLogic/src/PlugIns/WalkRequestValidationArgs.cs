using JetBrains.Annotations;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// A set of data passed alongside the event that is raised before the server walks the
/// player, giving the plug-ins a chance to reject the movement. The walk is allowed unless
/// <see cref="IsWalkAllowed"/> is set to false.
/// </summary>
[PublicAPI]
public sealed class WalkRequestValidationArgs
{
    /// <summary>
    /// Gets or sets a value indicating whether the walk is allowed. Defaults to true; a
    /// plug-in may disallow the walk by setting it to false, e.g. when the player's speed
    /// looks hacked.
    /// </summary>
    public bool IsWalkAllowed { get; set; } = true;
}
