/*
 * Runs the play-time goblin points plug-in twice against two players. Only the player who entered
 * the world should be credited on each run and get one message per credit; the other player stops
 * at the login screen.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Tests.GameLogic;

namespace RENVOLOR.Tests.GameLogicFeatures;

public class GoblinPointsForPlayTimeTests
{
    [Fact]
    public async Task ACharacterInTheWorldGetsThePointsOfEachIntervalAndOneOutsideNone()
    {
        var test = new GameLogicTestContext();
        var (player, messages) = await test.CreatePlayerAsync("anna");
        var (waiting, _) = await test.CreatePlayerAsync("bert");
        foreach (var state in new[] { PlayerState.LoginScreen, PlayerState.Authenticated, PlayerState.CharacterSelection, PlayerState.EnteredWorld })
        {
            await player.PlayerState.TryAdvanceToAsync(state);
        }

        await waiting.PlayerState.TryAdvanceToAsync(PlayerState.LoginScreen);
        // A zero interval and a minimum level of 0 make every run due and every in-world character
        // eligible, so each run grants 5 points.
        var plugIn = new GoblinPointsForPlayTimePlugIn { Configuration = new GoblinPointsForPlayTimeConfiguration { Interval = TimeSpan.Zero, Points = 5, MinimumLevel = 0 } };

        await plugIn.ExecuteTaskAsync(test.GameContext);
        await plugIn.ExecuteTaskAsync(test.GameContext);

        // Two runs at 5 points give anna 10, while bert, still at the login screen, keeps 0.
        Assert.Equal((10, 0), (player.Account!.GoblinPoints, waiting.Account!.GoblinPoints));
        Assert.Equal(2, messages.Messages.Count);
    }
}
