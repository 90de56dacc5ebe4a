/*
 * Checks that a feature request over the wire is answered only once the connection's player has an
 * account. The same request goes unanswered before login and returns the catch-up cap plug-in's
 * state JSON afterwards.
 */
namespace RENVOLOR.Tests.Server;

using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic.PlugIns.CatchupCap;
using RENVOLOR.GameServer;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.GameLogic;
using BasicModel = RENVOLOR.Persistence.BasicModel;

public class PacketHandlerTests
{
    [Fact]
    public async Task FeatureRequestOfALoggedInClientIsAnsweredWithTheStateOfItsPlugIn()
    {
        var test = new GameLogicTestContext();
        test.PlugInManager.RegisterPlugIn<RENVOLOR.GameLogic.PlugIns.IPlayerStateChangedPlugIn, CatchupCapPlugIn>();
        test.PlugInManager.ConfigurePlugIn(typeof(CatchupCapPlugIn).GUID, new PlugInConfiguration { TypeId = typeof(CatchupCapPlugIn).GUID, IsActive = true });
        var server = new GameServer(0, "test", 0, 0, test.GameContext, () => "127.0.0.1", new LoginServer(), NullLoggerFactory.Instance);
        await server.StartAsync();
        try
        {
            await using var client = await GameClient.GameClient.ConnectAsync("127.0.0.1", server.Port);
            while ((await test.GameContext.GetPlayersAsync()).Count == 0)
            {
                await Task.Delay(10);
            }

            await client.RequestFeatureAsync("catchupcap");
            // A receive that fails or times out within 500 ms becomes null through ContinueWith,
            // as does a receive that yields no packet; either way no answer is expected.
            Assert.Null(await client.ReceiveAsync(TimeSpan.FromMilliseconds(500)).ContinueWith(t => t.IsCompletedSuccessfully ? t.Result : null));

            (await test.GameContext.GetPlayersAsync()).Single().Account = new BasicModel.Account { LoginName = "test" };
            await client.RequestFeatureAsync("catchupcap");
            var json = GameClient.GameClient.StateJson((await client.ReceiveAsync(TimeSpan.FromSeconds(5)))!);
            Assert.StartsWith("{\"version\":1,\"enabled\":true", json);
        }
        finally
        {
            await server.ShutdownAsync();
        }
    }
}
