/*
 * Exposes four live-game write actions as MCP tools that only the Operator role may call:
 * teleport, give item, set level and start event. Each static method gets a LiveGameOperations
 * instance from dependency injection and forwards its arguments and the cancellation token
 * unchanged. The call is wrapped in AdminToolExecution.ExecuteAsync, which yields the JsonObject
 * sent back to the client. Every tool shares an apply flag that defaults to false and an optional
 * confirmationToken. A call that omits both reaches the operation as a preview request, and the
 * operation decides what to do with them.
 */
using System.ComponentModel;
using System.Text.Json.Nodes;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Operations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ModelContextProtocol.Server;
namespace RENVOLOR.Web.AdminPanel.Mcp;

/// <summary>
/// The McpServerToolType attribute lets the MCP server discover the tagged static methods below, so
/// no instance of the class is ever needed.
/// </summary>
[McpServerToolType]
public sealed class LiveGameWriteTools
{
    /// <summary>
    /// The private constructor blocks instantiation, since every tool here is static and is invoked
    /// directly by the MCP library.
    /// </summary>
    private LiveGameWriteTools() { }

    /// <summary>
    /// Idempotent is true because repeating the same teleport leaves the character on the same map
    /// and coordinates, while Destructive flags a change to live state; these annotations are hints
    /// to the client and enforce nothing. The byte coordinates cannot carry values above 255, and
    /// the ushort map number cannot carry values above 65535.
    /// </summary>
    [McpServerTool(Name = "players_teleport", ReadOnly = false, Destructive = true, Idempotent = true, OpenWorld = false, UseStructuredContent = true)]
    [Description("Preview or apply a live teleport to a walkable hosted map. Mini game participants and unstable sessions are refused.")]
    [Authorize(Roles = "Operator"), ExposesOperation(typeof(LiveGameOperations), nameof(LiveGameOperations.TeleportAsync))]
    public static ValueTask<JsonObject> PlayersTeleportAsync([FromServices] LiveGameOperations operations, CancellationToken cancellationToken,
        [Description("Exact online character name.")] string characterName, [Description("Hosted target map number.")] ushort mapNumber, [Description("Target horizontal coordinate.")] byte x, [Description("Target vertical coordinate.")] byte y,
        [Description("Apply only after approving the preview.")] bool apply = false, [Description("Single-use token from the identical preview.")] string? confirmationToken = null)
        => AdminToolExecution.ExecuteAsync(() => operations.TeleportAsync(characterName, mapNumber, x, y, apply, confirmationToken, cancellationToken));

    /// <summary>
    /// Idempotent is false because each applied call can add another item, so a repeated apply
    /// after an unclear result could duplicate it; that is why the description tells the caller to
    /// inspect the inventory instead of retrying.
    /// </summary>
    [McpServerTool(Name = "players_give_item", ReadOnly = false, Destructive = true, Idempotent = false, OpenWorld = false, UseStructuredContent = true)]
    [Description("Preview or give one structured item to a live inventory, using the owning player context. Never retry an uncertain outcome without inspecting the inventory.")]
    [Authorize(Roles = "Operator"), ExposesOperation(typeof(LiveGameOperations), nameof(LiveGameOperations.GiveItemAsync))]
    public static ValueTask<JsonObject> PlayersGiveItemAsync([FromServices] LiveGameOperations operations, CancellationToken cancellationToken,
        [Description("Exact online character name.")] string characterName, [Description("Item group, number, level and configured options.")] ItemSpecification item,
        [Description("Apply only after approving the preview.")] bool apply = false, [Description("Single-use token from the identical preview.")] string? confirmationToken = null)
        => AdminToolExecution.ExecuteAsync(() => operations.GiveItemAsync(characterName, item, apply, confirmationToken, cancellationToken));

    /// <summary>
    /// The level arrives as a plain int with no range check in this method, so any bound is left to
    /// SetLevelAsync, and the master flag selects which of the two levels is targeted.
    /// </summary>
    [McpServerTool(Name = "players_set_level", ReadOnly = false, Destructive = true, Idempotent = true, OpenWorld = false, UseStructuredContent = true)]
    [Description("Preview or set a live regular or master level within configured limits, notifying the client and observers.")]
    [Authorize(Roles = "Operator"), ExposesOperation(typeof(LiveGameOperations), nameof(LiveGameOperations.SetLevelAsync))]
    public static ValueTask<JsonObject> PlayersSetLevelAsync([FromServices] LiveGameOperations operations, CancellationToken cancellationToken,
        [Description("Exact online character name.")] string characterName, [Description("Requested level within the configured maximum.")] int level, [Description("Set master level instead of regular level.")] bool master = false,
        [Description("Apply only after approving the preview.")] bool apply = false, [Description("Single-use token from the identical preview.")] string? confirmationToken = null)
        => AdminToolExecution.ExecuteAsync(() => operations.SetLevelAsync(characterName, level, master, apply, confirmationToken, cancellationToken));

    /// <summary>
    /// Unlike the player tools, this one addresses a server by serverId and an event by its string
    /// type. The restart opt-in is separate from apply, and both default to false. Idempotent is
    /// false because each confirmed call issues a new start request.
    /// </summary>
    [McpServerTool(Name = "events_start", ReadOnly = false, Destructive = true, Idempotent = false, OpenWorld = false, UseStructuredContent = true)]
    [Description("Preview or confirm an enabled periodic event start. restart=true removes existing participants. Review the active state and participant count, then apply the caller-bound confirmation token. Completion means the start was requested; inspect events_schedule for progress.")]
    [Authorize(Roles = "Operator"), ExposesOperation(typeof(LiveGameOperations), nameof(LiveGameOperations.StartEventAsync))]
    public static ValueTask<JsonObject> EventsStartAsync([FromServices] LiveGameOperations operations, CancellationToken cancellationToken,
        [Description("Actual game server identifier.")] int serverId, [Description("Invariant type from events_schedule.")] string eventType, [Description("Explicitly allow removal of a running event before restarting it.")] bool restart = false,
        [Description("Apply only after approving the event preview.")] bool apply = false, [Description("Single-use token from the identical preview.")] string? confirmationToken = null)
        => AdminToolExecution.ExecuteAsync(() => operations.StartEventAsync(serverId, eventType, restart, apply, confirmationToken, cancellationToken));
}
