/*
 * Drives the missions plug-in through its money-pickup hook and reads progress back through its
 * engine. The first test adds a recording view plug-in to the player to see what the mission board
 * is sent. The second test claims a coin reward. Each plug-in writes to its own temporary file
 * named by a new GUID.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Tests.GameLogic;

public class MissionsTests
{
    [Fact]
    public async Task PickedUpZenFinishesTheZenMissionAndTheBoardTellsThePlayer()
    {
        var test = new GameLogicTestContext();
        var (player, _) = await test.CreatePlayerAsync("anna");
        // Progress is read back by the character Id as a string, so each test gives its character
        // a fresh Id.
        player.SelectedCharacter!.Id = Guid.NewGuid();
        var board = new BoardView();
        player.ViewPlugIns.Add(board);
        var mission = new MissionDefinition { Id = "zen", Kind = MissionKind.PickUpZen, Target = 100 };
        var plugIn = new MissionsPlugIn { Configuration = new MissionsConfiguration { Missions = [mission], FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json") } };

        await plugIn.MoneyPickedUpAsync(player, 60);
        // 60 of the 100 target does not finish the mission, so nothing is sent to the board yet.
        Assert.Empty(board.Json);
        await plugIn.MoneyPickedUpAsync(player, 60);

        // 60 + 60 = 120 Zen is picked up, but the reported progress is 100, the target.
        Assert.Equal(100, plugIn.GetEngine().GetProgress(player.SelectedCharacter.Id.ToString(), mission, DateTime.UtcNow).Item1);
        // Exactly one board message is sent, and it marks the mission as finished.
        Assert.Contains("\"finished\"", Assert.Single(board.Json));
    }

    [Fact]
    public async Task AClaimWhoseCoinsArentPaidStaysClaimable()
    {
        var test = new GameLogicTestContext();
        var (player, _) = await test.CreatePlayerAsync("anna");
        player.SelectedCharacter!.Id = Guid.NewGuid();
        var mission = new MissionDefinition { Id = "zen", Kind = MissionKind.PickUpZen, Target = 100, Reward = new MissionReward { Coins = 10 } };
        var plugIn = new MissionsPlugIn { Configuration = new MissionsConfiguration { Missions = [mission], FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json") } };
        await plugIn.MoneyPickedUpAsync(player, 100);

        // Without the cash shop the coins of the reward are withheld.
        Assert.NotEqual(MissionClaimResult.Ok, await plugIn.ClaimMissionAsync(player, "zen"));

        // Item2 of the progress stays false after the refused claim, which is what keeps the
        // mission claimable.
        Assert.False(plugIn.GetEngine().GetProgress(player.SelectedCharacter.Id.ToString(), mission, DateTime.UtcNow).Item2);
    }

    /// <summary>
    /// Records every JSON payload passed to ShowMissionsAsync and ignores the requested flag.
    /// </summary>
    private sealed class BoardView : IRenvolorMissionsViewPlugIn
    {
        public List<string> Json { get; } = [];

        public ValueTask ShowMissionsAsync(string json, bool requested)
        {
            this.Json.Add(json);
            return ValueTask.CompletedTask;
        }
    }
}
