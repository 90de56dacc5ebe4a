/*
 * Checks that banning a character who is online through the admin panel's player write operations
 * marks its account as banned and removes the player from its game server. The test first saves an
 * account with one character, then loads that account into a live player on the host's first game
 * server and logs it in at the login server. Only after that does it build a small service
 * container from the host and resolve the operations.
 */
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Persistence.EntityFramework.AdminAuth;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Operations;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The panel's player operations against the game servers of a running server.</summary>
[Collection(nameof(Server.ServerStartTests))]
public class PlayerWriteOperationsTests
{
    [DatabaseFact]
    public Task BanningALiveCharacterBansItsAccountAndDisconnectsIt() => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        // The account is created and saved in its own context first, so the game server can later
        // load it by login name as any real login would.
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        using (var context = host.PersistenceContextProvider!.CreateNewPlayerContext(configuration))
        {
            var account = context.CreateNew<Account>();
            account.LoginName = "banme";
            var character = context.CreateNew<Character>();
            character.Name = "Cheater";
            character.Inventory = context.CreateNew<ItemStorage>();
            account.Characters.Add(character);
            await context.SaveChangesAsync();
        }

        // Takes the first of the host's game servers that is the concrete game server type; the
        // player is added to this one, and it is the one checked at the end.
        var server = host.GameServers.Values.OfType<RENVOLOR.GameServer.GameServer>().First();
        // The account is loaded through the player's own persistence context, and the single
        // character is selected before the player joins the server context.
        var player = new Player(server.Context);
        player.Account = await player.PersistenceContext.GetAccountByLoginNameAsync("banme");
        await player.SetSelectedCharacterAsync(player.Account!.Characters.Single());
        await server.Context.AddPlayerAsync(player);
        // Logs the account in at the login server for this server id; the assertion fails the test
        // early if that login is refused.
        Assert.True(host.LoginServer.TryLogin("banme", (byte)server.Id));

        // The container gets the host's login server, persistence, configuration and server list,
        // plus a fixed operator actor, so the operations act on the same running servers.
        await using var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IServerProvider>(host)
            .AddSingleton<ILoginServer>(host.LoginServer)
            .AddSingleton<IPersistenceContextProvider>(host.PersistenceContextProvider!)
            .AddSingleton<IDataSource<GameConfiguration>>(host.ConfigurationSource!)
            .AddSingleton<IAdminOperationContext, Operator>()
            .AddAdminUserRepository()
            .AddAdminReadOperations()
            .BuildServiceProvider();
        using var scope = services.CreateScope();
        var result = await scope.ServiceProvider.GetRequiredService<PlayerWriteOperations>().BanAsync("Cheater", "Speed hack", default);

        // The result is a dictionary whose "banned" entry must be true; then the server must have
        // no players left, and a new context must read the Banned state back from the database.
        Assert.True((bool)result["banned"]!);
        Assert.Empty(await server.Context.GetPlayersAsync());
        using var check = host.PersistenceContextProvider!.CreateNewPlayerContext(configuration);
        Assert.Equal(AccountState.Banned, (await check.GetAccountByLoginNameAsync("banme"))!.State);
    });

    /// <summary>
    /// Supplies a fixed actor holding only the Operator role for every operation asked in the
    /// scope.
    /// </summary>
    private sealed class Operator : IAdminOperationContext
    {
        public ValueTask<AdminActor> GetActorAsync(CancellationToken cancellationToken) => ValueTask.FromResult(new AdminActor("1", "host", "panel", [AdminRoles.Operator]));
    }
}
