namespace RENVOLOR.Interfaces;

using System.Text.Json.Nodes;

/// <summary>
/// An administration operation which a plug-in of the game server contributes.
/// </summary>
/// <param name="PlugInId">The GUID of the plug-in type.</param>
/// <param name="Name">The name of the operation, which is the key of the plug-in.</param>
/// <param name="Description">What the operation does.</param>
/// <param name="MinimumRole">The least role which may run it: Viewer, Operator or Administrator.</param>
/// <param name="Elevatable">Whether a user may ask for a higher role to run it.</param>
/// <param name="ElevationRequired">Whether it only runs with an elevated role.</param>
/// <param name="MutatesState">Whether it changes state; such an operation runs only after a preview.</param>
/// <param name="InputSchema">The JSON schema of its arguments.</param>
public sealed record AdminPluginOperationInfo(
    Guid PlugInId,
    string Name,
    string Description,
    string MinimumRole,
    bool Elevatable,
    bool ElevationRequired,
    bool MutatesState,
    JsonObject InputSchema)
{
    /// <summary>
    /// Gets a value indicating whether the operation only reads.
    /// </summary>
    public bool ReadOnly => !this.MutatesState;
}
