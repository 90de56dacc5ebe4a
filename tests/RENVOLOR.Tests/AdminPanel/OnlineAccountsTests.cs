/*
 * Builds one in-memory game server numbered 3, with no database. It adds a plain player, a bot
 * player and an offline player, then checks that the logged-in, offline and bot account services
 * each list exactly their own kind. The services read the players from the servers handed in
 * through ServerList.
 */
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameServer;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.GameLogic;
using RENVOLOR.Web.AdminPanel;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The Online Accounts page's lists, read from the players of the game servers.</summary>
public class OnlineAccountsTests
{
    [Fact]
    public async Task PlayersOfflinePlayersAndBotsAreListedOnTheirOwnTabs()
    {
        // Persistence, guild server and event publisher are DispatchProxy instances of
        // GameLogicTestContext.UnusedPersistence; the context and the GameServer both use 3, the
        // number the listings report.
        var context = new GameServerContext(3, new BasicModel.GameServerConfiguration(), new BasicModel.GameConfiguration(), DispatchProxy.Create<IPersistenceContextProvider, GameLogicTestContext.UnusedPersistence>(), new PlugInManager(null, NullLoggerFactory.Instance, null), NullLoggerFactory.Instance, DispatchProxy.Create<IGuildServer, GameLogicTestContext.UnusedPersistence>(), DispatchProxy.Create<IEventPublisher, GameLogicTestContext.UnusedPersistence>());
        var servers = new ServerList(new GameServer.GameServer(3, "test", 0, 0, context, () => "127.0.0.1", new LoginServer(), NullLoggerFactory.Instance));
        await AddAsync(context, new Player(context), "alice", false);
        await AddAsync(context, new Player(context), "botty", true);
        await AddAsync(context, new OfflinePlayer(context, "carol"), "carol", false);

        // Each service must pick one of the three players, so Assert.Single also proves the other
        // two are left out.
        var loggedIn = Assert.Single(await new LoggedInAccountService(servers, null!).GetAsync(0, 10));
        var offline = Assert.Single(await new OfflineAccountService(servers).GetAsync(0, 10));
        var bot = Assert.Single(await new BotAccountService(servers).GetAsync(0, 10));

        Assert.Equal(("alice", "alice_char", 3), (loggedIn.LoginName, loggedIn.CharacterName, loggedIn.Server));
        Assert.Equal(("carol", 3), (offline.LoginName, offline.ServerId));
        Assert.Equal("botty", bot.LoginName);
        Assert.True(new BotAccountService(servers).IsBotFeatureAvailable());
    }

    /// <summary>
    /// Sets the account before selecting the character, names the character after the login name
    /// plus _char with an empty inventory, and then registers the player with the server context.
    /// </summary>
    private static async Task AddAsync(GameServerContext context, Player player, string loginName, bool isBot)
    {
        player.Account = new BasicModel.Account { LoginName = loginName, IsBot = isBot };
        await player.SetSelectedCharacterAsync(new BasicModel.Character { Name = loginName + "_char", Inventory = new BasicModel.ItemStorage() });
        await context.AddPlayerAsync(player);
    }

    /// <summary>
    /// Serves the given servers as IServerProvider.Servers.
    /// </summary>
    private sealed class ServerList(params IManageableServer[] servers) : IServerProvider
    {
        public IList<IManageableServer> Servers { get; } = servers;
    }
}
