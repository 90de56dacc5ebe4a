namespace RENVOLOR.Startup;

using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Extensions.Logging;
using RENVOLOR.GameServer;
using GameServer = RENVOLOR.GameServer.GameServer;
using RENVOLOR.Interfaces;

/// <summary>
/// The server of one season instance: its database, game configuration, connect server, game servers and
/// admin panel, started in this order. On the way it prints the lines which the launcher follows
/// (see the launcher's LaunchProgress): "Creating host", "Host created", "… is getting (re-)initialized",
/// "...initialization finished.", "Starting host", "Host started" and "Game Server … initialized on port …" (the launcher waits for these ports).
/// </summary>
/// <remarks>
/// The steps of the parts which are joined in other files register themselves through the partial
/// methods <see cref="AddDatabaseSteps"/>, <see cref="AddGameServerSteps"/>, <see cref="AddAdminPanelSteps"/> and <see cref="AddStopSteps"/>.
/// </remarks>
public sealed partial class ServerHost : IServerProvider, INotifyPropertyChanged, IAsyncDisposable
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly ILogger<ServerHost> _logger;
    private readonly TextWriter _output;
    private readonly List<Func<CancellationToken, Task>> _stopSteps = new();
    private readonly CancellationTokenSource _stopRequested = new();
    private int _connectServerMaximumConnections;

    /// <summary>
    /// Initializes a new instance of the <see cref="ServerHost"/> class.
    /// </summary>
    /// <param name="options">The start options.</param>
    /// <param name="settings">The host settings.</param>
    /// <param name="loggerFactory">The logger factory.</param>
    /// <param name="output">Where the progress lines go; the console by default.</param>
    public ServerHost(ServerStartOptions options, HostSettings settings, ILoggerFactory loggerFactory, TextWriter? output = null)
    {
        this.Options = options;
        this.Settings = settings;
        this._loggerFactory = loggerFactory;
        this._logger = loggerFactory.CreateLogger<ServerHost>();
        this._output = output ?? Console.Out;
        this.Address = new AdvertisedAddress(options, settings, this._logger);
    }

    /// <inheritdoc />
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Gets a token which is cancelled when the server is asked to stop from within, e.g. by the launcher's
    /// shutdown request to the admin panel.
    /// </summary>
    public CancellationToken StopRequested => this._stopRequested.Token;

    /// <summary>
    /// Gets a value indicating whether the server was asked to restart (<see cref="RequestRestart"/>); it then exits
    /// with <see cref="HostSettingsStore.RestartExitCode"/>.
    /// </summary>
    public bool RestartRequested { get; private set; }

    /// <summary>
    /// Asks the server to stop and to exit with <see cref="HostSettingsStore.RestartExitCode"/>, upon which the
    /// launcher starts it again.
    /// </summary>
    public void RequestRestart()
    {
        this.RestartRequested = true;
        this._stopRequested.Cancel();
    }

    /// <summary>Gets the start options.</summary>
    public ServerStartOptions Options { get; }

    /// <summary>Gets the host settings.</summary>
    public HostSettings Settings { get; }

    /// <summary>Gets the address which the clients are told.</summary>
    public AdvertisedAddress Address { get; }

    /// <summary>Gets the connect server, once the host is started.</summary>
    public ConnectServer? ConnectServer { get; private set; }

    /// <summary>Gets the login server, which knows the accounts in the game.</summary>
    public LoginServer LoginServer { get; } = new();

    /// <summary>Gets the game servers by their id.</summary>
    public IDictionary<int, IGameServer> GameServers { get; } = new Dictionary<int, IGameServer>();

    /// <inheritdoc />
    public IList<IManageableServer> Servers { get; } = new ObservableCollection<IManageableServer>();

    /// <summary>
    /// Starts everything; the game servers only with "-autostart", otherwise they wait for the admin panel.
    /// </summary>
    public async Task StartAsync(CancellationToken cancellationToken)
    {
        this.Print("Creating host...");
        // The licence's over-limit grace (LicensedPlayerLimit) is remembered beside the settings, so a restart keeps its date.
        RENVOLOR.GameLogic.DeveloperHub.StateFile = Path.Combine(Path.GetDirectoryName(this.Options.SettingsPath) ?? string.Empty, HubFolderLimits.StateFileName);
        // The id this computer signs its requests to the hub with (plan, trial, packages), as the licence is bound to it.
        RENVOLOR.GameLogic.DeveloperHub.MachineId = RENVOLOR.Integrity.PlayerLicense.MachineId;
        RENVOLOR.GameLogic.DeveloperHub.LegacyMachineId = RENVOLOR.Integrity.PlayerLicense.LegacyMachineId;
        var databaseSteps = new List<Func<CancellationToken, Task>>();
        this.AddDatabaseSteps(databaseSteps);
        var hostSteps = new List<Func<CancellationToken, Task>>();
        this.AddGameServerSteps(hostSteps);
        this.AddAdminPanelSteps(hostSteps);
        this.AddStopSteps(this._stopSteps);
        this.Print("Host created.");

        foreach (var step in databaseSteps)
        {
            await step(cancellationToken).ConfigureAwait(false);
        }

        this.Print("Starting host...");
        var connectServer = new ConnectServer(0, this.Options.ConnectServerPort(this.Settings), this._connectServerMaximumConnections, this.Address.Get, this._loggerFactory.CreateLogger<ConnectServer>());
        this.ConnectServer = connectServer;
        this.Servers.Add(connectServer);
        await connectServer.StartAsync().ConfigureAwait(false);
        foreach (var step in hostSteps)
        {
            await step(cancellationToken).ConfigureAwait(false);
        }

        this.Print("Host started.");
        this._logger.LogInformation(
            "The clients are told the address {Address} ({Resolver}{Gateway}).",
            this.Address.Get(),
            this.Options.IpResolver,
            this.Options.GatewayMode ? ", gateway mode" : string.Empty);
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Servers)));

        if (this.Options.AutoStart)
        {
            foreach (var gameServer in this.GameServers.Values)
            {
                await gameServer.StartAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Adds a game server: the admin panel lists it, and while it runs the connect server lists it, too.
    /// </summary>
    public void AddGameServer(GameServer gameServer)
    {
        this.GameServers[gameServer.Id] = gameServer;
        this.Servers.Add(gameServer);
        gameServer.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName != nameof(IManageableServer.ServerState))
            {
                return;
            }

            if (gameServer.ServerState == ServerState.Started)
            {
                this.ConnectServer?.RegisterGameServer((ushort)gameServer.Id, gameServer.Port, () => gameServer.Load);
                this.Print($"Game Server {gameServer.Id} initialized on port {gameServer.Port}.");
            }
            else if (gameServer.ServerState == ServerState.Stopping)
            {
                this.ConnectServer?.UnregisterGameServer((ushort)gameServer.Id);
            }
        };
    }

    /// <summary>
    /// Shuts the game servers, the connect server and the admin panel down.
    /// </summary>
    public async Task StopAsync(CancellationToken cancellationToken)
    {
        foreach (var gameServer in this.GameServers.Values.Where(s => s.ServerState is not (ServerState.New or ServerState.Stopped)))
        {
            await gameServer.ShutdownAsync().ConfigureAwait(false);
        }

        // The game contexts were created here, so their periodic-task timers stop here too.
        foreach (var gameServer in this.GameServers.Values.OfType<RENVOLOR.GameServer.GameServer>())
        {
            gameServer.Context.Dispose();
        }

        if (this.ConnectServer is { ServerState: not ServerState.Stopped } connectServer)
        {
            await connectServer.ShutdownAsync().ConfigureAwait(false);
        }

        foreach (var step in this._stopSteps)
        {
            await step(cancellationToken).ConfigureAwait(false);
        }
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync() => await this.StopAsync(CancellationToken.None).ConfigureAwait(false);

    /// <summary>
    /// Prints a progress line for the launcher.
    /// </summary>
    internal void Print(string line)
    {
        this._output.WriteLine(line);
        this._output.Flush();
    }

    /// <summary>Adds the steps which prepare the database and load the game configuration.</summary>
    partial void AddDatabaseSteps(List<Func<CancellationToken, Task>> steps);

    /// <summary>Adds the steps which create the game servers.</summary>
    partial void AddGameServerSteps(List<Func<CancellationToken, Task>> steps);

    /// <summary>Adds the steps which start the admin panel.</summary>
    partial void AddAdminPanelSteps(List<Func<CancellationToken, Task>> steps);

    /// <summary>Adds the steps which stop what the host steps started.</summary>
    partial void AddStopSteps(List<Func<CancellationToken, Task>> steps);
}
