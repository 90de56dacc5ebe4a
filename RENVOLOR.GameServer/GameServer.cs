namespace RENVOLOR.GameServer;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.Moderation;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;

/// <summary>
/// A game server: it listens on its port, takes every game client as a <see cref="RemotePlayer"/> of its
/// game context and hands their packets to the <see cref="PacketHandler"/>.
/// </summary>
public sealed partial class GameServer : IGameServer, IGameServerContextProvider
{
    private readonly ServerListener _listener;
    private readonly PacketHandler _packetHandler;
    private readonly LoginServer _loginServer;
    private readonly ILogger<GameServer> _logger;
    private ServerState _state = ServerState.New;
    private int _connections;

    /// <summary>
    /// Initializes a new instance of the <see cref="GameServer"/> class.
    /// </summary>
    /// <param name="id">The id of the server, as the connect server lists it.</param>
    /// <param name="description">The description.</param>
    /// <param name="port">The port for the game clients.</param>
    /// <param name="maximumConnections">The maximum number of players; 0 means no limit.</param>
    /// <param name="context">The game context.</param>
    /// <param name="advertisedHost">The address the clients are told.</param>
    /// <param name="loginServer">The login server of the host.</param>
    /// <param name="loggerFactory">The logger factory.</param>
    public GameServer(byte id, string description, int port, int maximumConnections, GameContext context, Func<string> advertisedHost, LoginServer loginServer, ILoggerFactory loggerFactory)
    {
        this._loginServer = loginServer;
        this.Id = id;
        this.Description = description;
        this.MaximumConnections = maximumConnections > 0 ? maximumConnections : int.MaxValue;
        this.Context = context;
        this._logger = loggerFactory.CreateLogger<GameServer>();
        this._packetHandler = new PacketHandler(loginServer, id, loggerFactory.CreateLogger<PacketHandler>());
        this._listener = new ServerListener("game", id, port, this.OnClientAcceptedAsync, advertisedHost, this._logger);
    }

    /// <inheritdoc />
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <inheritdoc />
    public int Id { get; }

    /// <inheritdoc />
    public string Description { get; }

    /// <inheritdoc />
    public ServerType Type => ServerType.GameServer;

    /// <summary>Gets the game context of this server.</summary>
    public GameContext Context { get; }

    /// <inheritdoc />
    IGameServerContext IGameServerContextProvider.Context => (IGameServerContext)this.Context;

    /// <summary>Gets the port for the game clients.</summary>
    public int Port => this._listener.Port;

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
    public int CurrentConnections => this._connections;

    /// <inheritdoc />
    public int MaximumConnections { get; }

    /// <summary>Gets the load in percent, as the connect server lists it.</summary>
    public byte Load => this.MaximumConnections == int.MaxValue ? (byte)0 : (byte)Math.Min(100, this._connections * 100 / this.MaximumConnections);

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
        foreach (var player in await this.Context.GetPlayersAsync().ConfigureAwait(false))
        {
            await player.DisconnectAsync().ConfigureAwait(false);
        }

        this.ServerState = ServerState.Stopped;
    }

    /// <inheritdoc />
    public ValueTask SendGlobalMessageAsync(string message, MessageType messageType)
        => this.Context.ForEachPlayerAsync(player => player.InvokeViewPlugInAsync<IShowMessagePlugIn>(view => view.ShowMessageAsync(message, messageType)).AsTask());

    /// <inheritdoc />
    public async ValueTask<bool> DisconnectAccountAsync(string loginName)
    {
        var players = await this.Context.GetPlayersAsync().ConfigureAwait(false);
        var player = players.FirstOrDefault(p => string.Equals(p.Account?.LoginName, loginName, StringComparison.OrdinalIgnoreCase));
        if (player is null)
        {
            return false;
        }

        await player.DisconnectAsync().ConfigureAwait(false);
        return true;
    }

    /// <inheritdoc />
    /// <remarks>The ban is an account ban of the ban manager, so the panel's ban list shows it and lifting it reactivates the account.</remarks>
    public async ValueTask<bool> BanPlayerAsync(string characterName)
    {
        var players = await this.Context.GetPlayersAsync().ConfigureAwait(false);
        // Before a character is selected, the player is found by the characters of its account.
        var player = players.FirstOrDefault(p => string.Equals(p.SelectedCharacter?.Name, characterName, StringComparison.OrdinalIgnoreCase))
            ?? players.FirstOrDefault(p => p.Account?.Characters.Any(c => string.Equals(c.Name, characterName, StringComparison.OrdinalIgnoreCase)) == true);
        if (player?.Account is not { } account)
        {
            return false;
        }

        account.State = AccountState.Banned;
        if (!await player.SaveProgressAsync().ConfigureAwait(false))
        {
            return false;
        }

        BanManagerService.Default.Issue(BanTargetKind.AccountBan, account.LoginName, "Banned by an administrator", string.Empty, "admin", DateTime.UtcNow, null);
        this._logger.LogInformation("Banned the account {Account} of {Character}.", account.LoginName, characterName);
        await player.DisconnectAsync().ConfigureAwait(false);
        return true;
    }

    private async ValueTask OnClientAcceptedAsync(IConnection connection)
    {
        if (this._connections >= this.MaximumConnections || this.ServerState != ServerState.Started)
        {
            await connection.DisconnectAsync().ConfigureAwait(false);
            return;
        }

        var player = new RemotePlayer(this.Context, connection);
        Interlocked.Increment(ref this._connections);
        this.OnPropertyChanged(nameof(this.CurrentConnections));
        connection.PacketReceived += packet => this.HandlePacketAsync(player, packet);
        connection.Disconnected += async () =>
        {
            try
            {
                await player.DisconnectAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                this._logger.LogError(ex, "The leaving of {Player} failed.", player);
            }

            if (player.Account is { } account)
            {
                this._loginServer.Logout(account.LoginName);
            }

            Interlocked.Decrement(ref this._connections);
            this.OnPropertyChanged(nameof(this.CurrentConnections));
        };
        await this.Context.AddPlayerAsync(player).ConfigureAwait(false);
        _ = connection.BeginReceiveAsync();
    }

    private async ValueTask HandlePacketAsync(RemotePlayer player, System.Buffers.ReadOnlySequence<byte> packet)
    {
        try
        {
            await this._packetHandler.HandleAsync(player, packet).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            this._logger.LogError(ex, "A packet of {Player} failed.", player);
        }
    }

    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
