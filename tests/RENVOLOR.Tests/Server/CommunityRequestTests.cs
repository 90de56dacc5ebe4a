/*
 * Starts a real game server on a loopback port with the community plug-in active and connects the
 * game client. It then gives the connected player an account and a selected character, and checks
 * that a community feature request is answered with a state packet whose JSON carries that login
 * and character. The plug-in is registered and activated before the game context is built from the
 * plug-in manager, and its configuration is replaced afterwards, so the request finds it both
 * active and configured.
 */
namespace RENVOLOR.Tests.Server;

using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic.PlugIns.Community;
using RENVOLOR.GameServer;
using RENVOLOR.PlugIns;
using System.Reflection;
using RENVOLOR.GameLogic;
using RENVOLOR.Persistence;
using RENVOLOR.Tests.GameLogicFeatures;
using BasicModel = RENVOLOR.Persistence.BasicModel;

public class CommunityRequestTests
{
    [Fact]
    public async Task CommunityRequestIsAnsweredWithThePlayersCommunityState()
    {
        var plugInManager = new PlugInManager(null, NullLoggerFactory.Instance, null);
        plugInManager.RegisterPlugIn<RENVOLOR.GameLogic.PlugIns.IPlayerStateChangedPlugIn, CommunityPlugIn>();
        plugInManager.ConfigurePlugIn(typeof(CommunityPlugIn).GUID, new PlugInConfiguration { TypeId = typeof(CommunityPlugIn).GUID, IsActive = true });
        var gameContext = new GameContext(new BasicModel.GameConfiguration(), DispatchProxy.Create<IPersistenceContextProvider, DefaultsProxy>(), plugInManager, NullLoggerFactory.Instance);
        // A fresh file name under the temp folder for each run keeps the plug-in's stored data
        // from being shared between runs.
        CommunityPlugIn.Get(gameContext)!.Configuration = new CommunityConfiguration { FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json") };
        var server = new GameServer(0, "test", 0, 0, gameContext, () => "127.0.0.1", new LoginServer(), NullLoggerFactory.Instance);
        await server.StartAsync();
        try
        {
            await using var client = await GameClient.GameClient.ConnectAsync("127.0.0.1", server.Port);
            // The player object exists only after the server has accepted the connection, so the
            // test polls until it appears before changing it.
            while ((await gameContext.GetPlayersAsync()).Count == 0)
            {
                await Task.Delay(10);
            }

            var player = (await gameContext.GetPlayersAsync()).Single();
            player.Account = new BasicModel.Account { LoginName = "anna" };
            await player.SetSelectedCharacterAsync(new BasicModel.Character { Name = "Anna", Inventory = new BasicModel.ItemStorage() });
            await client.RequestFeatureAsync("community");
            var json = GameClient.GameClient.StateJson((await client.ReceiveAsync(TimeSpan.FromSeconds(5)))!);

            Assert.Contains("\"logged\":true,\"login\":\"anna\",\"characters\":[\"Anna\"],\"character\":\"Anna\",\"discord\":{\"available\":false,\"linked\":false}", json);
        }
        finally
        {
            await server.ShutdownAsync();
        }
    }
}
