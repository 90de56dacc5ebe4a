/*
 * Exposes one Operator-only MCP tool that previews or executes a plugin-contributed write,
 * forwarding every argument unchanged to PluginAdminOperations.ExecuteAsync through
 * AdminToolExecution.ExecuteAsync.
 */
using System.ComponentModel;
using System.Text.Json.Nodes;
using RENVOLOR.Web.AdminPanel.Operations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ModelContextProtocol.Server;
namespace RENVOLOR.Web.AdminPanel.Mcp;

[McpServerToolType]
public sealed class PluginOperationWriteTools
{
    private PluginOperationWriteTools() { }

    /// <summary>
    /// Unlike plugin_operations_read, arguments has no default and must be supplied, while apply
    /// defaults to false so that an omitted flag requests a preview. Idempotent is false because a
    /// plugin write may not be safe to repeat.
    /// </summary>
    [McpServerTool(Name = "plugin_operations_execute", ReadOnly = false, Destructive = true, Idempotent = false, OpenWorld = false, UseStructuredContent = true)]
    [Description("Preview or execute an owner-allowed plugin write with its declared minimum role and durable audit. Request an identical preview before applying. Inspect state before retrying uncertain outcomes.")]
    [Authorize(Roles = "Operator"), ExposesOperation(typeof(PluginAdminOperations), nameof(PluginAdminOperations.ExecuteAsync))]
    public static ValueTask<JsonObject> ExecuteAsync([FromServices] PluginAdminOperations operations, CancellationToken cancellationToken,
        [Description("Actual game server identifier.")] int serverId, [Description("Plugin type identifier from plugin_operations_list.")] Guid plugInId,
        [Description("Exact operation name from the catalog.")] string name, [Description("JSON object matching the contributed input schema.")] string arguments,
        [Description("Apply only after approving the preview.")] bool apply = false,
        [Description("Single-use token from the identical preview.")] string? confirmationToken = null)
        => AdminToolExecution.ExecuteAsync(() => operations.ExecuteAsync(serverId, plugInId, name, arguments, apply, confirmationToken, cancellationToken));
}
