using System.Text.Json.Nodes;
using System.Linq;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Version-neutral guarded server lifecycle and broadcast commands for the admin panel.
/// </summary>
public sealed class ServerWriteOperations
{
    private readonly IServerProvider servers;
    private readonly AdminOperationExecutor executor;
    private readonly AdminWriteSettings settings;

    /// <summary>
    /// Initializes a new instance of the <see cref="ServerWriteOperations"/> class.
    /// </summary>
    /// <param name="servers">Currently hosted servers.</param>
    /// <param name="executor">Shared authorization and audit layer.</param>
    /// <param name="settings">The feature authorization ceiling.</param>
    public ServerWriteOperations(IServerProvider servers, AdminOperationExecutor executor, AdminWriteSettings settings)
    {
        this.servers = servers;
        this.executor = executor;
        this.settings = settings;
    }

    /// <summary>
    /// Requests that one hosted server starts.
    /// </summary>
    /// <param name="serverId">The selected server instance identifier.</param>
    /// <param name="serverType">The selected GameServer/LoginServer type.</param>
    /// <param name="cancellationToken">The current dispatch cancellation token.</param>
    [AdminOperation(AdminRole.Operator, ReadOnly = false)]
    public ValueTask<JsonObject> StartAsync(int serverId, ServerType serverType, CancellationToken cancellationToken) =>
        this.executor.ExecuteAsync(AdminRoles.Operator, "server_start", new { serverId, serverType = serverType.ToString() }, async _ =>
        {
            // The lookup runs inside the executed action, so an unknown id and type pair surfaces
            // as this action's InvalidInput error.
            IManageableServer server = this.Resolve(serverId, serverType);
            // A server that is already starting or started is left alone. The call returns its
            // current state, so repeated requests do nothing.
            if (server.ServerState is not ServerState.Starting and not ServerState.Started)
            {
                await server.StartAsync().ConfigureAwait(false);
            }

            // The state is read right after the request and may still be a transitional value.
            return AdminReadResult.From(new { serverId, serverType = serverType.ToString(), state = server.ServerState.ToString(),
                note = "Command accepted; remote state may update asynchronously. Refresh server_overview." });
        }, cancellationToken);

    /// <summary>
    /// Requests that one hosted server stops.
    /// </summary>
    /// <param name="serverId">The selected server instance identifier.</param>
    /// <param name="serverType">The selected GameServer/LoginServer type.</param>
    /// <param name="cancellationToken">The current dispatch cancellation token.</param>
    [AdminOperation(AdminRole.Operator, ReadOnly = false)]
    public ValueTask<JsonObject> StopAsync(int serverId, ServerType serverType, CancellationToken cancellationToken) =>
        this.executor.ExecuteAsync(AdminRoles.Operator, "server_stop", new { serverId, serverType = serverType.ToString() }, async _ =>
        {
            IManageableServer server = this.Resolve(serverId, serverType);
            // A server that is already stopped or stopping is not asked to shut down again.
            if (server.ServerState is not ServerState.Stopped and not ServerState.Stopping)
            {
                await server.ShutdownAsync().ConfigureAwait(false);
            }

            return AdminReadResult.From(new { serverId, serverType = serverType.ToString(), state = server.ServerState.ToString(),
                note = "Command accepted; remote state may update asynchronously. Refresh server_overview." });
        }, cancellationToken);

    /// <summary>
    /// Sends a short server-wide operational notice through the running game-server collection.
    /// </summary>
    /// <param name="serverId">Optional target server identifier; <see langword="null"/> targets all game servers.</param>
    /// <param name="message">The exact message text, 1–512 characters.</param>
    /// <param name="messageType">Golden, blue, or slide-show displayed by the game clients.</param>
    /// <param name="cancellationToken">The current dispatch cancellation token.</param>
    [AdminOperation(AdminRole.Operator, ReadOnly = false)]
    public ValueTask<JsonObject> SendMessageAsync(int? serverId, string message, MessageType messageType, CancellationToken cancellationToken) =>
        this.executor.ExecuteAsync(AdminRoles.Operator, "server_send_message", new { serverId, message, messageType = messageType.ToString() }, async _ =>
        {
            // The length limit counts UTF-16 characters, and whitespace-only text is rejected.
            // Other message types are refused even if the enum defines them.
            if (string.IsNullOrWhiteSpace(message) || message.Length > 512 || messageType is not (MessageType.Golden or MessageType.Blue or MessageType.Slide))
            {
                throw new AdminOperationException("Supply a message of 1-512 characters and a golden, blue or slide message type.", AdminOperationErrorKind.InvalidInput);
            }

            // A null id targets every running game server. The MaxBulkSize limit makes an
            // all-server broadcast fail when more servers than that are running.
            IGameServer[] targets = this.servers.Servers.OfType<IGameServer>().Where(s => serverId is null || s.Id == serverId).ToArray();
            if (targets.Length == 0 || targets.Length > this.settings.MaxBulkSize)
            {
                throw new AdminOperationException("No matching game servers, or too many targets. Select a single server identifier.", AdminOperationErrorKind.InvalidInput);
            }

            foreach (IGameServer target in targets)
            {
                // Cancellation is checked between sends; servers already messaged are not rolled
                // back.
                cancellationToken.ThrowIfCancellationRequested();
                await target.SendGlobalMessageAsync(message, messageType).ConfigureAwait(false);
            }

            return AdminReadResult.From(new { deliveredTo = targets.Select(s => s.Id).ToArray() });
        }, cancellationToken);

    /// <summary>
    /// SingleOrDefault throws if two hosted servers share both the id and the type.
    /// </summary>
    private IManageableServer Resolve(int id, ServerType type) =>
        this.servers.Servers.SingleOrDefault(s => s.Id == id && s.Type == type) ?? throw new AdminOperationException(
            "Server not found. Use server_overview to select its identifier and type.", AdminOperationErrorKind.InvalidInput);
}
