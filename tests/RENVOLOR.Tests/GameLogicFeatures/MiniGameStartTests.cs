/*
 * Drives the Blood Castle start plug-in through its periodic task and checks the order a forced
 * start goes through: announcement, open entrance, then play. The plug-in is registered and
 * configured in the test context's plug-in manager and fetched back as the strategy for the Blood
 * Castle type. Each ExecuteTaskAsync call then moves it forward.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.GameLogic;
using BasicModel = RENVOLOR.Persistence.BasicModel;

public class MiniGameStartTests
{
    [Fact]
    public async Task AStartedBloodCastleIsAnnouncedOpensItsEntranceAndIsPlayedAfterTheEnterDuration()
    {
        var test = new GameLogicTestContext();
        var map = new BasicModel.GameMapDefinition { Number = 11 };
        test.GameContext.Configuration.Maps.Add(map);
        test.GameContext.Configuration.MiniGameDefinitions.Add(new BasicModel.MiniGameDefinition
        {
            Type = MiniGameType.BloodCastle, IsActive = true, Entrance = new BasicModel.ExitGate { Map = map }, GameDuration = TimeSpan.FromHours(1),
        });
        test.PlugInManager.RegisterPlugIn<IPeriodicTaskPlugIn, BloodCastleStartPlugIn>();
        test.PlugInManager.ConfigurePlugIn(typeof(BloodCastleStartPlugIn).GUID, new PlugInConfiguration { TypeId = typeof(BloodCastleStartPlugIn).GUID, IsActive = true });
        var plugIn = test.PlugInManager.GetStrategy<MiniGameType, IPeriodicMiniGameStartPlugIn>(MiniGameType.BloodCastle)!;
        ((BloodCastleStartPlugIn)plugIn).Configuration = new BloodCastleStartConfiguration { PreStartMessageDelay = TimeSpan.Zero };
        var (_, messages) = await test.CreatePlayerAsync("anna");

        // The first two runs after ForceStart must produce the announcement and an open game; the
        // third must move that game to Playing.
        plugIn.ForceStart();
        await plugIn.ExecuteTaskAsync(test.GameContext);
        await plugIn.ExecuteTaskAsync(test.GameContext);
        var game = Assert.Single(test.GameContext.MiniGames.GetRunningMiniGames(MiniGameType.BloodCastle));
        Assert.Equal(MiniGameState.Open, game.State);
        await plugIn.ExecuteTaskAsync(test.GameContext);

        Assert.Equal(MiniGameState.Playing, game.State);
        // Across the three runs the player receives only the announcement and the opening message,
        // in that order.
        Assert.Equal(["BloodCastle starts in 0 minute(s)!", "BloodCastle is open!"], messages.Messages);
    }
}
