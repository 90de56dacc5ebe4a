namespace RENVOLOR.Interfaces;

using System.Text.Json.Nodes;

/// <summary>
/// The administration operations which the plug-ins of a game server contribute.
/// A write runs only with the preview its caller was shown.
/// </summary>
public interface IGameServerPluginOperations
{
    /// <summary>Lists the operations of the active plug-ins.</summary>
    ValueTask<IReadOnlyList<AdminPluginOperationInfo>> GetAdminOperationsAsync(CancellationToken cancellationToken);

    /// <summary>Runs a read-only operation with the JSON object of arguments.</summary>
    ValueTask<JsonObject> ReadAdminOperationAsync(Guid plugInId, string name, string? arguments, CancellationToken cancellationToken);

    /// <summary>Previews what a write operation would do.</summary>
    ValueTask<JsonObject> PreviewAdminOperationAsync(Guid plugInId, string name, string? arguments, CancellationToken cancellationToken);

    /// <summary>Runs a write operation if its preview still equals <paramref name="expectedPreview"/>.</summary>
    ValueTask<JsonObject> ExecuteAdminOperationAsync(Guid plugInId, string name, string? arguments, JsonObject expectedPreview, CancellationToken cancellationToken);
}
