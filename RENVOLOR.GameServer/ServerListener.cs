namespace RENVOLOR.GameServer;

using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Logging;
using RENVOLOR.Network;

/// <summary>
/// Listens on a TCP port and hands every client which connects to its server as a <see cref="Connection"/>.
/// While it listens, it is listed in the <see cref="EndpointRegistry"/>.
/// </summary>
public sealed class ServerListener : IAsyncDisposable
{
    private readonly string _role;
    private readonly int? _serverId;
    private readonly Func<IConnection, ValueTask> _accepted;
    private readonly Func<string> _advertisedHost;
    private readonly ILogger _logger;
    private TcpListener? _listener;
    private CancellationTokenSource? _stop;
    private EndpointInfo? _endpoint;

    /// <summary>
    /// Initializes a new instance of the <see cref="ServerListener"/> class.
    /// </summary>
    /// <param name="role">The role in the endpoint registry, e.g. "connect" or "game".</param>
    /// <param name="serverId">The id of the server, if it has one.</param>
    /// <param name="port">The port; 0 takes a free one.</param>
    /// <param name="accepted">Called with the connection of each client.</param>
    /// <param name="advertisedHost">The address the clients are told.</param>
    /// <param name="logger">The logger.</param>
    public ServerListener(string role, int? serverId, int port, Func<IConnection, ValueTask> accepted, Func<string> advertisedHost, ILogger logger)
    {
        this._role = role;
        this._serverId = serverId;
        this.Port = port;
        this._accepted = accepted;
        this._advertisedHost = advertisedHost;
        this._logger = logger;
    }

    /// <summary>Gets the port; after <see cref="Start"/> the one really bound.</summary>
    public int Port { get; private set; }

    /// <summary>Gets a value indicating whether it listens.</summary>
    public bool IsListening => this._listener is not null;

    /// <summary>
    /// Binds the port on all addresses and accepts clients until <see cref="StopAsync"/>.
    /// </summary>
    public void Start()
    {
        if (this._listener is not null)
        {
            return;
        }

        var listener = new TcpListener(IPAddress.Any, this.Port);
        try
        {
            listener.Start();
        }
        catch (SocketException ex)
        {
            this.Register(EndpointState.Failed);
            this._logger.LogError(ex, "The {Role} server's port {Port} could not be bound.", this._role, this.Port);
            throw;
        }

        this.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        this._listener = listener;
        this._stop = new CancellationTokenSource();
        this.Register(EndpointState.Listening);
        this._logger.LogInformation("The {Role} server listens on port {Port}.", this._role, this.Port);
        _ = this.AcceptAsync(listener, this._stop.Token);
    }

    /// <summary>
    /// Stops listening; the connections already accepted stay.
    /// </summary>
    public ValueTask StopAsync()
    {
        if (this._listener is { } listener)
        {
            this._listener = null;
            this._stop?.Cancel();
            listener.Stop();
            if (this._endpoint is { } endpoint)
            {
                EndpointRegistry.Remove(endpoint);
            }

            this._logger.LogInformation("The {Role} server stopped listening on port {Port}.", this._role, this.Port);
        }

        return ValueTask.CompletedTask;
    }

    /// <inheritdoc />
    public ValueTask DisposeAsync() => this.StopAsync();

    private void Register(EndpointState state)
    {
        this._endpoint = new EndpointInfo(this._role, this._serverId, "default", IPAddress.Any.ToString(), this.Port, state, this._advertisedHost(), this.Port, string.Empty, null, EndpointState.NotStarted);
        EndpointRegistry.Set(this._endpoint);
    }

    private async Task AcceptAsync(TcpListener listener, CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            Socket socket;
            try
            {
                socket = await listener.AcceptSocketAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is OperationCanceledException or ObjectDisposedException or SocketException && cancellationToken.IsCancellationRequested)
            {
                return;
            }

            try
            {
                socket.NoDelay = true;
                await this._accepted(Connection.Create(socket)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                this._logger.LogError(ex, "A client of the {Role} server could not be taken.", this._role);
                socket.Dispose();
            }
        }
    }
}
