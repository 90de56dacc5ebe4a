using System.Text.Json.Nodes;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic.Administration;

/// <summary>
/// Plug-ins which contribute an administration operation to the game server. The key of the
/// strategy is the name of the operation.
/// </summary>
[PlugInPoint("Admin operation", "Plug-ins which contribute an administration operation to the game server.")]
[System.Runtime.InteropServices.Guid("3F6B2D94-8C1E-4A7F-B5D0-6E29A1C84F73")]
public interface IAdminOperationPlugIn : IStrategyPlugIn<string>
{
    /// <summary>
    /// Gets the description of the operation: its id, name, role, state change and input schema.
    /// </summary>
    AdminPluginOperationInfo Operation { get; }

    /// <summary>
    /// Shows what a write operation would do, without changing anything.
    /// </summary>
    /// <param name="context">The game context.</param>
    /// <param name="arguments">The arguments, which follow the input schema.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The preview which the caller sends back to run the operation.</returns>
    ValueTask<JsonObject> PreviewAsync(IGameContext context, JsonObject arguments, CancellationToken cancellationToken);

    /// <summary>
    /// Runs the operation.
    /// </summary>
    /// <param name="context">The game context.</param>
    /// <param name="arguments">The arguments, which follow the input schema.</param>
    /// <param name="expectedPreview">The preview the caller was shown; <c>null</c> for a read-only operation.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The result.</returns>
    ValueTask<JsonObject> ExecuteAsync(IGameContext context, JsonObject arguments, JsonObject? expectedPreview, CancellationToken cancellationToken);
}
