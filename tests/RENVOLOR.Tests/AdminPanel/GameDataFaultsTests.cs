/*
 * Exercises a started server through GameOverTheWireTests. One test puts a character into the
 * world and takes it out again, raises its stored level and money, and asks
 * WebsiteResetsController for a reset while the character is offline. It then checks that the
 * character comes back into the world with one reset. The other test stores an account and grants
 * coins through CashShopOperations, which is built from a service collection over the host: once
 * before the player enters, and once while the player is in the world.
 */
namespace RENVOLOR.Tests.AdminPanel;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.Onboarding;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Persistence.EntityFramework.AdminAuth;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Tests.Server;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Against the server as it starts: a website reset that the character enters the world with, and coin grants
/// that reach the balance of a player in the world at once and of an offline one when it enters the game.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameDataFaultsTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    /// <summary>
    /// _wire wraps the shared server fixture and provides entering the world, stored character
    /// updates and the game server.
    /// </summary>
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task TheCharacterEntersTheWorldWithTheResetOfTheWebsite()
    {
        // The client is disposed right after entering, so the character exists and is offline when
        // the reset is requested.
        await (await this._wire.EnterWorldAsync("webreset", "WebReset")).DisposeAsync();
        // Level 400 and 5,000,000 money are written to the stored character before the reset is
        // requested.
        await this._wire.UpdateCharacterAsync("WebReset", character => (character.Attributes.Single(a => Stats.Level.Equals(a.Definition)).Value, character.Inventory!.Money) = (400, 5_000_000));
        var host = server.Host!;
        // The controller is called directly, so it gets a default HTTP context with no real
        // request behind it.
        var controller = new WebsiteResetsController(host.PersistenceContextProvider!, host.ConfigurationSource!, host.LoginServer, host, NullLogger<WebsiteResetsController>.Instance)
        {
            ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext() },
        };

        var answer = (ContentResult)await controller.ActionAsync(new("webreset", "secret", "WebReset", "reset"));
        // create: false enters the existing character instead of creating a new one.
        await using var client = await this._wire.EnterWorldAsync("webreset", "WebReset", create: false);

        Assert.Contains("\"result\":\"Ok\"", answer.Content);
        // The reset count is read from the player object in the world, so it reflects what the
        // character entered with.
        Assert.Equal(1, (await this._wire.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == "WebReset").Attributes![Stats.Resets]);
    }

    [DatabaseFact]
    public async Task ACoinGrantReachesTheBalanceWhenThePlayerEntersTheGameAndAtOnceInTheWorld()
    {
        var host = server.Host!;
        // The starter kit's coins would apply the pending grants on their own.
        this._wire.GameServer.Context.PlugInManager.DeactivatePlugIn(typeof(OnboardingPlugIn).GUID);
        using (var context = host.PersistenceContextProvider!.CreateNewPlayerContext(await host.ConfigurationSource!.GetOwnerAsync()))
        {
            var created = context.CreateNew<Account>();
            (created.LoginName, created.PasswordHash, created.State) = ("coined", BCrypt.Net.BCrypt.HashPassword("secret"), AccountState.Normal);
            await context.SaveChangesAsync();
        }

        // A scope of a fresh service provider gives CashShopOperations the host's login server,
        // persistence, configuration and a caller that holds the cash shop role.
        var cashShop = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IServerProvider>(host)
            .AddSingleton<ILoginServer>(host.LoginServer)
            .AddSingleton<IPersistenceContextProvider>(host.PersistenceContextProvider)
            .AddSingleton<IDataSource<GameConfiguration>>(host.ConfigurationSource)
            .AddSingleton<IAdminOperationContext>(new Caller())
            .AddAdminUserRepository()
            .AddAdminReadOperations()
            .BuildServiceProvider().CreateScope().ServiceProvider.GetRequiredService<CashShopOperations>();

        await cashShop.GrantAsync("coined", CashShopCoinType.WCoinC, 30, "offline", "coined-offline", default);
        await using var client = await this._wire.EnterWorldAsync("coined", "Coined");
        var account = (await this._wire.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == "Coined").Account!;
        // The balance read right after entry is 30, taken from the grant made while the player was
        // offline.
        var entered = account.WCoinC;
        // This grant, made while the player is in the world, raises the same account object to 50
        // without entering again.
        await cashShop.GrantAsync("coined", CashShopCoinType.WCoinC, 20, "in the world", "coined-online", default);

        Assert.Equal((30, 50), (entered, account.WCoinC));
    }

    private sealed class Caller : IAdminOperationContext
    {
        /// <summary>
        /// Reports an actor with the CashShop role, which is the role the grants are made under.
        /// </summary>
        public ValueTask<AdminActor> GetActorAsync(CancellationToken cancellationToken) => ValueTask.FromResult(new AdminActor("1", "host", "panel", [AdminRoles.CashShop]));
    }
}
