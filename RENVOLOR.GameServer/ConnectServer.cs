namespace RENVOLOR.GameServer;

using System.Buffers;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Extensions.Logging;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;

/// <summary>
/// The connect server: the first stop of the game client, which lists the game servers of this host with
/// their load and tells the address and port of the one the player picks.
/// </summary>
public sealed class ConnectServer : IManageableServer
{
    /// <summary>The code of the connect server's packets (server list, connection info).</summary>
    public const byte ServerListCode = 0xF4;

    /// <summary>The sub code of the request and answer of the server list.</summary>
    public const byte ServerListSubCode = 0x06;

    /// <summary>The sub code of the request and answer of a game server's address.</summary>
    public const byte ConnectionInfoSubCode = 0x03;

    private readonly ConcurrentDictionary<ushort, (int Port, Func<byte> Load)> _gameServers = new();
    private readonly ConcurrentDictionary<IConnection, byte> _connections = new();
    private readonly ServerListener _listener;
    private readonly Func<string> _advertisedHost;
    private readonly ILogger _logger;
    private ServerState _state = ServerState.New;

    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectServer"/> class.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <param name="port">The port it listens on.</param>
    /// <param name="maximumConnections">The maximum number of clients; 0 means no limit.</param>
    /// <param name="advertisedHost">The address of the game servers which the clients are told.</param>
    /// <param name="logger">The logger.</param>
    public ConnectServer(int id, int port, int maximumConnections, Func<string> advertisedHost, ILogger<ConnectServer> logger)
    {
        this.Id = id;
        this.MaximumConnections = maximumConnections > 0 ? maximumConnections : int.MaxValue;
        this._advertisedHost = advertisedHost;
        this._logger = logger;
        this._listener = new ServerListener("connect", id, port, this.OnClientAcceptedAsync, advertisedHost, logger);
    }

    /// <inheritdoc />
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <inheritdoc />
    public int Id { get; }

    /// <inheritdoc />
    public string Description => "Connect Server";

    /// <inheritdoc />
    public ServerType Type => ServerType.ConnectServer;

    /// <inheritdoc />
    public ServerState ServerState
    {
        get => this._state;
        private set
        {
            this._state = value;
            this.OnPropertyChanged();
        }
    }

    /// <inheritdoc />
    public int CurrentConnections => this._connections.Count;

    /// <inheritdoc />
    public int MaximumConnections { get; }

    /// <summary>Gets the port it listens on.</summary>
    public int Port => this._listener.Port;

    /// <summary>
    /// Lists a game server, or updates its entry.
    /// </summary>
    /// <param name="serverId">The id of the game server.</param>
    /// <param name="port">The port of the game server.</param>
    /// <param name="load">Gives the load in percent.</param>
    public void RegisterGameServer(ushort serverId, int port, Func<byte> load) => this._gameServers[serverId] = (port, load);

    /// <summary>
    /// Removes a game server from the list.
    /// </summary>
    public void UnregisterGameServer(ushort serverId) => this._gameServers.TryRemove(serverId, out _);

    /// <inheritdoc />
    public ValueTask StartAsync()
    {
        this.ServerState = ServerState.Starting;
        this._listener.Start();
        this.ServerState = ServerState.Started;
        return ValueTask.CompletedTask;
    }

    /// <inheritdoc />
    public async ValueTask ShutdownAsync()
    {
        this.ServerState = ServerState.Stopping;
        await this._listener.StopAsync().ConfigureAwait(false);
        foreach (var connection in this._connections.Keys)
        {
            await connection.DisconnectAsync().ConfigureAwait(false);
        }

        this.ServerState = ServerState.Stopped;
    }

    private async ValueTask OnClientAcceptedAsync(IConnection connection)
    {
        if (this._connections.Count >= this.MaximumConnections)
        {
            await connection.DisconnectAsync().ConfigureAwait(false);
            return;
        }

        this._connections[connection] = 0;
        this.OnPropertyChanged(nameof(this.CurrentConnections));
        connection.PacketReceived += packet => this.HandleAsync(connection, packet);
        connection.Disconnected += () =>
        {
            this._connections.TryRemove(connection, out _);
            this.OnPropertyChanged(nameof(this.CurrentConnections));
            return ValueTask.CompletedTask;
        };

        // The hello: the client asks for the server list once it got it.
        await connection.SendAsync(() =>
        {
            var span = connection.Output.GetSpan(4);
            span[0] = 0xC1;
            span[1] = 4;
            span[2] = 0x00;
            span[3] = 0x01;
            return 4;
        }).ConfigureAwait(false);
        _ = connection.BeginReceiveAsync();
    }

    private async ValueTask HandleAsync(IConnection connection, ReadOnlySequence<byte> sequence)
    {
        var packet = sequence.ToArray();
        if (packet.Length < 4 || packet[0] != 0xC1 || packet[2] != ServerListCode)
        {
            this._logger.LogDebug("Unknown packet from {EndPoint}: {Packet}", connection.EndPoint, Convert.ToHexString(packet));
            return;
        }

        switch (packet[3])
        {
            case ServerListSubCode:
                await this.SendServerListAsync(connection).ConfigureAwait(false);
                break;
            case ConnectionInfoSubCode when packet.Length >= 6:
                await this.SendConnectionInfoAsync(connection, BinaryPrimitives.ReadUInt16LittleEndian(packet.AsSpan(4))).ConfigureAwait(false);
                break;
        }
    }

    private ValueTask SendServerListAsync(IConnection connection)
    {
        var servers = this._gameServers.OrderBy(s => s.Key).Select(s => (Id: s.Key, Load: s.Value.Load())).ToList();
        return connection.SendAsync(() =>
        {
            var length = 7 + (servers.Count * 4);
            var span = connection.Output.GetSpan(length);
            span[0] = 0xC2;
            BinaryPrimitives.WriteUInt16BigEndian(span[1..], (ushort)length);
            span[3] = ServerListCode;
            span[4] = ServerListSubCode;
            BinaryPrimitives.WriteUInt16BigEndian(span[5..], (ushort)servers.Count);
            for (var i = 0; i < servers.Count; i++)
            {
                var entry = span.Slice(7 + (i * 4), 4);
                BinaryPrimitives.WriteUInt16LittleEndian(entry, servers[i].Id);
                entry[2] = servers[i].Load;
                entry[3] = 0;
            }

            return length;
        });
    }

    private ValueTask SendConnectionInfoAsync(IConnection connection, ushort serverId)
    {
        if (!this._gameServers.TryGetValue(serverId, out var server))
        {
            this._logger.LogDebug("Connection info of the unknown game server {ServerId} requested.", serverId);
            return ValueTask.CompletedTask;
        }

        var address = this._advertisedHost();
        return connection.SendAsync(() =>
        {
            const int length = 22;
            var span = connection.Output.GetSpan(length);
            span[..length].Clear();
            span[0] = 0xC1;
            span[1] = length;
            span[2] = ServerListCode;
            span[3] = ConnectionInfoSubCode;
            Encoding.ASCII.GetBytes(address.AsSpan(0, Math.Min(address.Length, 15)), span.Slice(4, 16));
            BinaryPrimitives.WriteUInt16LittleEndian(span[20..], (ushort)server.Port);
            return length;
        });
    }

    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
