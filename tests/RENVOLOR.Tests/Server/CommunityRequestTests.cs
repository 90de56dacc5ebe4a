namespace RENVOLOR.Tests.Server;

using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic.PlugIns.Community;
using RENVOLOR.GameServer;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.GameLogic;
using BasicModel = RENVOLOR.Persistence.BasicModel;

public class CommunityRequestTests
{
    [Fact]
    public async Task CommunityRequestIsAnsweredWithThePlayersCommunityState()
    {
        var test = new GameLogicTestContext();
        test.PlugInManager.RegisterPlugIn<RENVOLOR.GameLogic.PlugIns.IPlayerStateChangedPlugIn, CommunityPlugIn>();
        test.PlugInManager.ConfigurePlugIn(typeof(CommunityPlugIn).GUID, new PlugInConfiguration { TypeId = typeof(CommunityPlugIn).GUID, IsActive = true });
        CommunityPlugIn.Get(test.GameContext)!.Configuration = new CommunityConfiguration { FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json") };
        var server = new GameServer(0, "test", 0, 0, test.GameContext, () => "127.0.0.1", new LoginServer(), NullLoggerFactory.Instance);
        await server.StartAsync();
        try
        {
            await using var client = await GameClient.GameClient.ConnectAsync("127.0.0.1", server.Port);
            while ((await test.GameContext.GetPlayersAsync()).Count == 0)
            {
                await Task.Delay(10);
            }

            var player = (await test.GameContext.GetPlayersAsync()).Single();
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
