/*
 * Covers how the server starts. It checks how the launcher's arguments and environment become
 * start options and the address told to clients. With a database, it also checks that a full
 * ServerHost start reports every progress marker, prepares a new database, and lets a game client
 * go from the connect server's list to the game server. The class and its collection run without
 * any parallel tests, and the database test drops its database whether it passes or fails.
 */
namespace RENVOLOR.Tests.Server;

using System.Collections;
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.Launcher;
using RENVOLOR.Network;
using RENVOLOR.Startup;
using RENVOLOR.Tests.EntityFramework;

/// <summary>
/// The server's start. The database test sets the process-wide connection of the persistence, so this
/// collection runs alone.
/// </summary>
[Collection(nameof(ServerStartTests))]
public class ServerStartTests
{
    [Fact]
    public void ReadsTheArgumentsAndEnvironmentTheLauncherGives()
    {
        var environment = new Dictionary<string, string> { [RenvolorSeasonInstance.EnvironmentVariableName] = "s9" };
        // Fills the dictionary with the entries for the "public" address and a 120-second refresh;
        // Parse then reads it as the process environment.
        ServerStartArguments.ApplyEnvironment(environment, "public", 120);

        var options = ServerStartOptions.Parse(ServerStartArguments.For("public"), new Hashtable(environment), AppContext.BaseDirectory);

        Assert.True(options.AutoStart);
        Assert.True(options.Daemon);
        Assert.Equal(IpResolverType.Public, options.IpResolver);
        Assert.True(options.GatewayMode);
        Assert.Equal(TimeSpan.FromSeconds(120), options.AddressRefresh);
        Assert.Equal(44506, options.ConnectServerPort(new HostSettings()));
        Assert.Equal("http://127.0.0.1:8096", options.AdminUrl(new HostSettings()));
    }

    [Fact]
    public void AGivenAddressIsToldTheClients()
    {
        var options = ServerStartOptions.Parse(ServerStartArguments.For("203.0.113.7"), new Hashtable(), AppContext.BaseDirectory);

        Assert.Equal(IpResolverType.Custom, options.IpResolver);
        // A literal address is advertised exactly as given, through the custom resolver.
        Assert.Equal("203.0.113.7", new AdvertisedAddress(options, new HostSettings(), NullLogger.Instance).Get());
    }

    [DatabaseFact]
    public async Task TheStartPreparesTheDatabaseAndTheGameClientReachesTheGameServer()
    {
        var database = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName));
        // A random eight-character suffix gives each run its own database name.
        var settings = new HostSettings
        {
            DatabaseHost = database.Host!, DatabasePort = database.Port, DatabaseUser = database.Username!, DatabasePassword = database.Password ?? string.Empty,
            DatabaseName = "renvolor_server_" + Guid.NewGuid().ToString("N")[..8], ConnectServerPort = 0, AdminPort = 0,
        };
        var output = new StringWriter();
        var options = ServerStartOptions.Parse(ServerStartArguments.For(string.Empty), new Hashtable(), AppContext.BaseDirectory);
        try
        {
            await using var host = new ServerHost(options, settings, NullLoggerFactory.Instance, output);
            await host.StartAsync(CancellationToken.None);

            // Lines of the start output that carry a marker are turned back into ServerMarker
            // values; the expected sequence is every value of the enum except the first, in
            // declared order.
            var markers = output.ToString().Split(Environment.NewLine).Select(LaunchProgress.MarkerFromLine).OfType<ServerMarker>().ToList();
            Assert.Equal(Enum.GetValues<ServerMarker>().Skip(1), markers);
            await using var connectServer = await GameClient.GameClient.ConnectAsync("127.0.0.1", host.ConnectServer!.Port);
            var servers = await connectServer.RequestServerListAsync(TimeSpan.FromSeconds(5));
            // Follows the path of a real client: the server list must hold exactly one server,
            // whose address and port are then requested.
            var (address, port) = await connectServer.RequestConnectionInfoAsync(Assert.Single(servers).Id, TimeSpan.FromSeconds(5));

            // The ticket checks stay in force: a client with a ticket the website never issued is sent away.
            await using var client = await GameClient.GameClient.ConnectAsync(address, port);
            await client.LoginWithTicketAsync("test0", "not-issued");
            // A null receive means the server ended the connection without answering.
            Assert.Null(await client.ReceiveAsync(TimeSpan.FromSeconds(5)));

            // What the game logic shows a player reaches its client as the feature's state packet.
            await using var shown = await GameClient.GameClient.ConnectAsync(address, port);
            var gameServer = (RENVOLOR.GameServer.GameServer)host.GameServers.Values.Single();
            while ((await gameServer.Context.GetPlayersAsync()).Count == 0)
            {
                await Task.Delay(10);
            }

            // Exactly one player must exist, so the refused connection left no player behind.
            var player = Assert.Single(await gameServer.Context.GetPlayersAsync());
            // Calls the missions view the way the game logic would; the client must receive the
            // given JSON unchanged.
            await player.InvokeViewPlugInAsync<IRenvolorMissionsViewPlugIn>(view => view.ShowMissionsAsync("{\"missions\":[]}", true));
            Assert.Equal("{\"missions\":[]}", GameClient.GameClient.StateJson((await shown.ReceiveAsync(TimeSpan.FromSeconds(5)))!));
        }
        finally
        {
            // Runs even when the test fails, connecting to the postgres database to force-drop the
            // test database.
            await using var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(database.ConnectionString) { Database = "postgres" }.ConnectionString);
            await connection.OpenAsync();
            await using var drop = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{settings.DatabaseName}\" WITH (FORCE)", connection);
            await drop.ExecuteNonQueryAsync();
        }
    }
}

/// <summary>The collection of <see cref="ServerStartTests"/>, which runs while no other test runs.</summary>
[CollectionDefinition(nameof(ServerStartTests), DisableParallelization = true)]
public class ServerStartTestsCollection
{
}
