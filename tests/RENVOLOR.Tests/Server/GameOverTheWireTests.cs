/*
 * Starts one server host on a new PostgreSQL database, taken from the connection in the test
 * environment variable, and plays the game over GameClient connections. The tests cover character
 * creation, entering the world, feature answers, chat commands, NPC talk and server messages. The
 * helpers (LogInAsync, EnterWorldAsync, ReceiveAsync, PlayerAsync, UpdateCharacterAsync) are
 * reused by the shop and trade tests, which construct this class on the same fixture. Several
 * helpers poll CurrentConnections, because a leaving player is saved before its connection stops
 * counting; the next step may only start once that save is done. The Server fixture deactivates
 * timetable-driven plug-ins and drops its database on disposal.
 */
namespace RENVOLOR.Tests.Server;

using System.Collections;
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.GameLogic.PlugIns.TeleportNpc;
using RENVOLOR.GameLogic.Resets;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Startup;
using RENVOLOR.Tests.EntityFramework;

/// <summary>
/// The game over the wire, with the stand-in game client against the server as it starts (on a new database of
/// RENVOLOR_TEST_DB): characters, entering the world, features, chat commands, NPC talk and server messages.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    /// <summary>
    /// The default overall wait in ReceiveAsync, and the limit on each single receive there.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    /// <summary>
    /// The host runs exactly one game server. The cast gives the tests Context, Port and
    /// CurrentConnections.
    /// </summary>
    internal RENVOLOR.GameServer.GameServer GameServer => (RENVOLOR.GameServer.GameServer)server.Host!.GameServers.Values.Single();

    [DatabaseFact]
    public async Task ANewPlayerCreatesACharacterAndEntersTheWorld()
    {
        // LogInAsync creates the account if it does not exist, so a new login has no characters
        // yet.
        await using var client = await this.LogInAsync("newbie");

        await client.SendStepAsync("characters");
        Assert.Equal("Characters: []", await ReceiveAsync(client, "Characters"));
        await client.SendStepAsync("create:0:Newbie");
        Assert.Equal("Character Newbie created: True", await ReceiveAsync(client, "Character Newbie"));
        await client.SendStepAsync("select:Newbie");

        Assert.StartsWith("Newbie entered the world: map 0 at ", await ReceiveAsync(client, "Newbie entered"));
        Assert.Equal("Message (4): inventory: empty", await ReceiveAsync(client, "Message (4): inventory"));
        // Also checks server-side state: the player is in the EnteredWorld state on map 0.
        var player = (await this.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == "Newbie");
        Assert.Equal((RENVOLOR.GameLogic.PlayerState.EnteredWorld, (ushort)0), (player.PlayerState.CurrentState, player.CurrentMap!.MapId));
    }

    [DatabaseFact]
    public async Task MissionsGiftCodesAndCommunityAnswerForTheCharacter()
    {
        await using var client = await this.EnterWorldAsync("feat", "Feat");

        await client.SendStepAsync("missions");
        // Only fragments of the JSON answers are checked, so other fields may change freely.
        Assert.Contains("\"missions\":[", await ReceiveAsync(client, "State 09"));
        await client.SendStepAsync("giftcodes");
        Assert.Contains("\"enabled\":true", await ReceiveAsync(client, "State 1B"));
        await client.SendStepAsync("community");
        Assert.Contains("\"character\":\"Feat\"", await ReceiveAsync(client, "State 15"));
    }

    [DatabaseFact]
    public async Task ResetStatsIsRefusedThenSucceeds()
    {
        // The plug-in is activated before the character enters the world.
        this.ActivateStatReset();
        await using var client = await this.EnterWorldAsync("resetter", "Resetter");

        await client.SendStepAsync("chat:/resetstats");
        // A new character lacks the money, so the first attempt is refused. Adding 1,000,000 on
        // the server-side player then lets the second attempt succeed.
        Assert.Equal("Message (1): Not enough money for stat reset.", await ReceiveAsync(client, "Message (1)"));
        Assert.True((await this.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == "Resetter").TryAddMoney(1_000_000));
        await client.SendStepAsync("chat:/resetstats");
        Assert.Equal("Message (1): Stats reset successfully.", await ReceiveAsync(client, "Message (1)"));
    }

    [DatabaseFact]
    public async Task AGameMasterCommandWorksForAGameMasterAndIsRefusedForANormalPlayer()
    {
        // Entering once only creates the character. UpdateCharacterAsync waits until that session
        // has been saved, then marks the character as game master in the database.
        await (await this.EnterWorldAsync("gamemaster", "Master")).DisposeAsync();
        await this.UpdateCharacterAsync("Master", character => character.CharacterStatus = CharacterStatus.GameMaster);
        // Logging in again without creating loads the character with its new status.
        await using var master = await this.EnterWorldAsync("gamemaster", "Master", create: false);
        await using var normal = await this.EnterWorldAsync("normal", "Normal");

        await normal.SendStepAsync("chat:/getmoney Master");
        // The normal player must get no answer, so a two-second ReceiveAsync ending in
        // cancellation is the expected outcome.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => ReceiveAsync(normal, "Message (1): Master: ", TimeSpan.FromSeconds(2)));
        await master.SendStepAsync("chat:/getmoney Normal");
        Assert.StartsWith("Message (1): Normal: ", await ReceiveAsync(master, "Message (1): Normal"));
    }

    [DatabaseFact]
    public async Task AnNpcTalkPlugInAnswersForAnNpcPlacedOnTheMap()
    {
        // Same pattern as above: create the character, then move it in the database to map number
        // 2 at (200, 60).
        await (await this.EnterWorldAsync("talker", "Talker")).DisposeAsync();
        var devias = this.GameServer.Context.Configuration.Maps.Single(m => m.Number == 2);
        await this.UpdateCharacterAsync("Talker", character => (character.CurrentMap, character.PositionX, character.PositionY) = (devias, 200, 60));
        using (var context = this.GameServer.Context.PersistenceContextProvider.CreateNewContext())
        {
            var npc = context.CreateNew<MonsterDefinition>();
            (npc.Number, npc.Designation, npc.ObjectKind, npc.IsActive) = (247, "Teleporter", NpcObjectKind.PassiveNpc, true);
            var area = context.CreateNew<MonsterSpawnArea>();
            (area.MonsterDefinition, area.GameMap, area.Quantity, area.X1, area.X2, area.Y1, area.Y2) = (npc, devias, 1, 202, 202, 61, 61);
            devias.MonsterSpawns.Add(area);
        }

        this.GameServer.Context.PlugInManager.ActivatePlugIn(typeof(TeleportNpcPlugIn).GUID);
        // The plug-in answers talk with NPC number 247, the number given to the spawned NPC.
        TeleportNpcPlugIn.Get(this.GameServer.Context)!.Configuration = new TeleportNpcConfiguration { Enabled = true, NpcNumbers = [247] };
        await using var client = await this.EnterWorldAsync("talker", "Talker", create: false);

        await client.SendStepAsync("npc:247");

        Assert.Contains("\"open", await ReceiveAsync(client, "State 4B"));
    }

    [DatabaseFact]
    public async Task ThePanelsGlobalMessageReachesTheClient()
    {
        await using var client = await this.EnterWorldAsync("listener", "Listener");

        // The message is sent from the server side, with no client step before it.
        await this.GameServer.SendGlobalMessageAsync("The server restarts soon", MessageType.GoldenCenter);

        Assert.Equal("Message (0): The server restarts soon", await ReceiveAsync(client, "Message (0)"));
    }

    [DatabaseFact]
    public async Task LeavingAndLoggingInAgainKeepsWhatWasChanged()
    {
        // The reset spends money during the first session. After relogging, refusing a second
        // reset and finding less than 1,000,000 shows the spent money was saved.
        this.ActivateStatReset();
        await using (var client = await this.EnterWorldAsync("returner", "Returner"))
        {
            (await this.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == "Returner").TryAddMoney(1_000_000);
            await client.SendStepAsync("chat:/resetstats");
            Assert.Equal("Message (1): Stats reset successfully.", await ReceiveAsync(client, "Message (1)"));
        }

        // Waits for the first session's save, which ends when no connection is left.
        while (this.GameServer.CurrentConnections > 0)
        {
            await Task.Delay(50);
        }

        await using var again = await this.LogInAsync("returner");
        await again.SendStepAsync("characters");
        Assert.StartsWith("Characters: [{\"name\":\"Returner\"", await ReceiveAsync(again, "Characters"));
        // Reads the money from the server-side account after login but before the character is
        // selected.
        var money = (await this.GameServer.Context.GetPlayersAsync()).Single(p => p.Account?.LoginName == "returner").Account!.Characters.Single().Inventory!.Money;
        await again.SendStepAsync("select:Returner");
        await again.SendStepAsync("chat:/resetstats");
        Assert.Equal("Message (1): Not enough money for stat reset.", await ReceiveAsync(again, "Message (1)"));
        Assert.True(money < 1_000_000);
    }

    private void ActivateStatReset()
    {
        this.GameServer.Context.PlugInManager.ActivatePlugIn(typeof(StatResetFeaturePlugIn).GUID);
        // The active plug-in is given a fresh default configuration.
        this.GameServer.Context.PlugInManager.GetActivePlugInsOf<StatResetFeaturePlugIn>().Single().Configuration = new StatResetConfiguration();
    }

    /// <summary>
    /// Skips every packet whose description does not start with the prefix. Each receive is limited
    /// to Timeout, and the whole wait ends by cancellation after the given timeout (10 seconds by
    /// default). A null packet means the server closed the connection and raises IOException.
    /// </summary>
    internal static async Task<string> ReceiveAsync(GameClient.GameClient client, string prefix, TimeSpan? timeout = null)
    {
        using var cancellation = new CancellationTokenSource(timeout ?? Timeout);
        while (true)
        {
            var packet = await client.ReceiveAsync(Timeout).WaitAsync(cancellation.Token) ?? throw new IOException("The server closed the connection.");
            var description = GameClient.GameClient.Describe(packet);
            if (description.StartsWith(prefix, StringComparison.Ordinal))
            {
                return description;
            }
        }
    }

    /// <summary>Waits for the onboarding's starter kit, paid in the background: its money line comes before or after the inventory.</summary>
    internal static async Task WaitForStarterKitAsync(GameClient.GameClient client)
    {
        // If no money line arrives within 3 seconds, the cancellation is swallowed, so this wait
        // never fails a test.
        try { await ReceiveAsync(client, "Message (4): money", TimeSpan.FromSeconds(3)); } catch (OperationCanceledException) { }
    }

    internal async Task<GameClient.GameClient> LogInAsync(string login)
    {
        using (var context = this.GameServer.Context.PersistenceContextProvider.CreateNewPlayerContext(this.GameServer.Context.Configuration))
        {
            // An account is created only when the login is missing. Its password hash is never
            // used here, because the client logs in with a ticket.
            if (await context.GetAccountByLoginNameAsync(login) is null)
            {
                var account = context.CreateNew<Account>();
                (account.LoginName, account.PasswordHash, account.State) = (login, BCrypt.Net.BCrypt.HashPassword("secret"), AccountState.Normal);
                await context.SaveChangesAsync();
            }
        }

        // The server admits three connections of one address (MaximumConnectionsPerIpPlugIn); those of the tests before
        // may still be leaving (a connection counts until its player is saved and logged out).
        while (this.GameServer.CurrentConnections >= 3)
        {
            await Task.Delay(50);
        }

        // The ticket comes from the shared web login ticket store; the second value it returns is
        // not used.
        var (ticket, _) = await WebLoginTicketStore.Shared.IssueAsync(login, SharedLoginTicketStore.Current);
        // Connects over loopback to the game server's port.
        var client = await GameClient.GameClient.ConnectAsync("127.0.0.1", this.GameServer.Port);
        await client.LoginWithTicketAsync(login, ticket);
        return client;
    }

    internal async Task<GameClient.GameClient> EnterWorldAsync(string login, string name, bool create = true)
    {
        var client = await this.LogInAsync(login);
        // Pass create: false for a character that already exists, such as after a relog.
        if (create)
        {
            await client.SendStepAsync($"create:0:{name}");
            Assert.Equal($"Character {name} created: True", await ReceiveAsync(client, $"Character {name}"));
        }

        await client.SendStepAsync("select:" + name);
        // Waiting for the entered and inventory messages ensures later ReceiveAsync calls only see
        // packets that come after entering.
        await ReceiveAsync(client, name + " entered");
        await ReceiveAsync(client, "Message (4): inventory");
        return client;
    }

    /// <summary>
    /// Single throws unless exactly one online player has the name.
    /// </summary>
    internal async Task<Player> PlayerAsync(string name) => (await this.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == name);

    internal async Task UpdateCharacterAsync(string name, Action<Character> update)
    {
        // A leaving player is saved after it left the game context; its connection counts until then.
        while (this.GameServer.CurrentConnections > 0)
        {
            await Task.Delay(50);
        }

        // The update runs on a new player context; the assertion requires the save to report
        // success.
        using var context = this.GameServer.Context.PersistenceContextProvider.CreateNewPlayerContext(this.GameServer.Context.Configuration);
        var account = await context.GetAccountByCharacterNameAsync(name);
        update(account.Characters.Single(c => c.Name == name));
        Assert.True(await context.SaveChangesAsync());
    }

    /// <summary>The server, started once for the tests on a new database.</summary>
    public sealed class Server : IAsyncLifetime
    {
        /// <summary>
        /// Kept so that DisposeAsync can drop the database this fixture created.
        /// </summary>
        private HostSettings? _settings;

        public ServerHost? Host { get; private set; }

        public async Task InitializeAsync()
        {
            // Without the environment variable no host starts, Host stays null, and DisposeAsync
            // returns at once.
            if (Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName) is not { } connection)
            {
                return;
            }

            var database = new NpgsqlConnectionStringBuilder(connection);
            this._settings = new HostSettings
            {
                DatabaseHost = database.Host!, DatabasePort = database.Port, DatabaseUser = database.Username!, DatabasePassword = database.Password ?? string.Empty,
                DatabaseName = "renvolor_wire_" + Guid.NewGuid().ToString("N")[..8], ConnectServerPort = 0, AdminPort = 0,
            };
            var options = ServerStartOptions.Parse(ServerStartArguments.For(string.Empty), new Hashtable(), AppContext.BaseDirectory);
            this.Host = new ServerHost(options, this._settings, NullLoggerFactory.Instance, TextWriter.Null);
            await this.Host.StartAsync(CancellationToken.None);

            // The tests run at any hour: the plug-ins that start by a timetable (the happy hour, the mini games and
            // invasions) would put their messages among a test's answers, so a test starts those it plays itself.
            var plugIns = ((RENVOLOR.GameServer.GameServer)this.Host.GameServers.Values.Single()).Context.PlugInManager;
            // Selects active periodic plug-ins whose custom configuration type derives from
            // PeriodicTaskConfiguration. ToList takes a snapshot before any of them is
            // deactivated.
            foreach (var plugIn in plugIns.GetActivePlugInsOf<IPeriodicTaskPlugIn>().Where(p => p.GetType().GetInterfaces().Any(i => i.IsGenericType
                && i.GetGenericTypeDefinition() == typeof(ISupportCustomConfiguration<>) && i.GenericTypeArguments[0].IsAssignableTo(typeof(PeriodicTaskConfiguration)))).ToList())
            {
                plugIns.DeactivatePlugIn(plugIn.GetType().GUID);
            }
        }

        public async Task DisposeAsync()
        {
            if (this.Host is null)
            {
                return;
            }

            // The last clients' leaving (and its save) ends before the server stops.
            var gameServer = (RENVOLOR.GameServer.GameServer)this.Host.GameServers.Values.Single();
            // Waits at most 200 × 50 ms, about 10 seconds, for the last clients to leave.
            for (var wait = 0; wait < 200 && gameServer.CurrentConnections > 0; wait++)
            {
                await Task.Delay(50);
            }

            await this.Host.DisposeAsync();
            // Connects to the postgres maintenance database, because the test database cannot be
            // dropped from a connection to itself. WITH (FORCE) ends any sessions still open on
            // it.
            var database = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName)) { Database = "postgres" };
            await using var connection = new NpgsqlConnection(database.ConnectionString);
            await connection.OpenAsync();
            await using var drop = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{this._settings!.DatabaseName}\" WITH (FORCE)", connection);
            await drop.ExecuteNonQueryAsync();
        }
    }
}
