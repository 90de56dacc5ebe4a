/*
 * Three tests drive admin operations through the server that the shared fixture starts. The first
 * stores a game-master account, enters the world with it and with an ordinary player through the
 * wire helper, then calls the live level change through a container that WithRole builds around a
 * fixed Operator caller. The second resolves content operations the same way with an Administrator
 * caller and reads a preview. The third needs no server: it checks that a logger factory built
 * from a temporary appsettings file follows a level written later by the logging configuration
 * service.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Persistence.EntityFramework.AdminAuth;
using RENVOLOR.Startup;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Tests.Server;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>
/// Against the server as it starts: an Operator's live change of an ordinary player (not of a game master),
/// a content restriction to Season 6 keeping the older versions, and the server's loggers following appsettings.json.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class AdminOperationsFaultsTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    [DatabaseFact]
    public async Task AnOperatorSetsTheLevelOfANormalPlayerAndIsRefusedForAGameMaster()
    {
        var host = server.Host!;
        // The account is stored in its own context and saved before EnterWorldAsync, so the login
        // for "gm" already finds it in the GameMaster state.
        using (var context = host.PersistenceContextProvider!.CreateNewPlayerContext(await host.ConfigurationSource!.GetOwnerAsync()))
        {
            var account = context.CreateNew<Account>();
            (account.LoginName, account.PasswordHash, account.State) = ("gm", BCrypt.Net.BCrypt.HashPassword("secret"), AccountState.GameMaster);
            await context.SaveChangesAsync();
        }

        var wire = new GameOverTheWireTests(server);
        await using var normal = await wire.EnterWorldAsync("ordinary", "Ordinary");
        await using var master = await wire.EnterWorldAsync("gm", "Master");
        // Each WithRole call builds a new container, and the caller it registers carries the
        // Operator role and no other.
        var live = await WithRole(AdminRoles.Operator, host);

        // Two steps: the first call passes false and no token and returns a preview; the second
        // hands back that preview's confirmationToken with the fourth argument switched to true,
        // and only this second call is expected to set the level.
        var preview = await live.SetLevelAsync("Ordinary", 20, false, false, null, default);
        await live.SetLevelAsync("Ordinary", 20, false, true, preview["confirmationToken"]!.GetValue<string>(), default);
        // The call for the game master asks only for a preview and is still refused, so the
        // refusal comes before any token is issued.
        var refused = await Assert.ThrowsAsync<AdminOperationException>(() => live.SetLevelAsync("Master", 20, false, false, null, default).AsTask());

        // The level is read from the running game server's player list, so the check sees the live
        // character; Single() requires the host to run exactly one game server.
        var players = await ((RENVOLOR.GameServer.GameServer)host.GameServers.Values.Single()).Context.GetPlayersAsync();
        Assert.Equal(20, players.Single(p => p.Name == "Ordinary").Attributes![Stats.Level]);
        Assert.Equal(AdminOperationErrorKind.Forbidden, refused.Kind);
    }

    [DatabaseFact]
    public async Task ASeasonSixRestrictionKeepsTheOlderVersionsContent()
    {
        var content = await WithRole<ContentActivationOperations>(AdminRoles.Administrator, server.Host!);

        // False and no token, as in the preview calls above; the result is a JSON tree, and the
        // assertion reads its change.deactivated count.
        var preview = await content.RestrictToGameVersionAsync(GameVersion.Season6Episode1, false, null, default);

        // The initial data's maps and classes came out up to Season 6 (Lorencia, Devias, Noria in 0.29).
        Assert.Equal(0, preview["change"]!["deactivated"]!.GetValue<int>());
    }

    [Fact]
    public async Task TheServersLoggersFollowALevelSavedInAppSettings()
    {
        // A temporary file stands in for appsettings.json, and reloadOnChange makes the
        // configuration pick up the later write.
        var file = Path.GetTempFileName();
        await File.WriteAllTextAsync(file, """{ "Serilog": { "MinimumLevel": "Information" } }""");
        try
        {
            var appSettings = new ConfigurationBuilder().AddJsonFile(file, optional: true, reloadOnChange: true).Build();
            // AddServerLogLevels ties the factory's filters to appSettings; at the starting
            // Information level, Debug is off for the category.
            using var loggerFactory = LoggerFactory.Create(builder => builder.AddConsole().AddServerLogLevels(appSettings));
            var logger = loggerFactory.CreateLogger("RENVOLOR.GameLogic");
            Assert.False(logger.IsEnabled(LogLevel.Debug));

            // The service writes Debug into the same file that the configuration watches.
            await new LoggingConfigurationService(file).SaveMinimumLevelsAsync("Debug", []);

            // The reload after a file change arrives asynchronously, so the loop polls up to 100
            // times at 100 ms, about 10 seconds, and stops as soon as Debug is on.
            for (var wait = 0; wait < 100 && !logger.IsEnabled(LogLevel.Debug); wait++)
            {
                await Task.Delay(100);
            }

            Assert.True(logger.IsEnabled(LogLevel.Debug));
        }
        finally
        {
            // The finally block deletes the temporary file even when an assertion fails.
            File.Delete(file);
        }
    }

    private static Task<LiveGameOperations> WithRole(string role, ServerHost host) => WithRole<LiveGameOperations>(role, host);

    /// <summary>
    /// Registers the host's login server, persistence, configuration source and plug-in manager as
    /// singletons, adds the caller and the admin registrations, then resolves T from a new scope
    /// and wraps it in a completed task.
    /// </summary>
    private static Task<T> WithRole<T>(string role, ServerHost host)
        where T : notnull
    {
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IServerProvider>(host)
            .AddSingleton<ILoginServer>(host.LoginServer)
            .AddSingleton<IPersistenceContextProvider>(host.PersistenceContextProvider!)
            .AddSingleton<IDataSource<GameConfiguration>>(host.ConfigurationSource!)
            .AddSingleton(host.PlugInManager!)
            .AddSingleton<IAdminOperationContext>(new Caller(role))
            .AddAdminUserRepository()
            .AddAdminReadOperations()
            .BuildServiceProvider();
        return Task.FromResult(services.CreateScope().ServiceProvider.GetRequiredService<T>());
    }

    private sealed class Caller(string role) : IAdminOperationContext
    {
        /// <summary>
        /// Each call returns a new actor whose role list holds just the role given to the
        /// constructor.
        /// </summary>
        public ValueTask<AdminActor> GetActorAsync(CancellationToken cancellationToken) => ValueTask.FromResult(new AdminActor("1", "host", "panel", [role]));
    }
}
