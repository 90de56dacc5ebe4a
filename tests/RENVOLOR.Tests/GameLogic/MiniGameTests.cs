/*
 * Takes one player through a plain mini game from open entrance to end. It checks that the ended
 * plug-ins receive the game and winner, and that the player's CurrentMiniGame is cleared.
 * EndRecorder is the registered ended plug-in and records each call.
 */
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class MiniGameTests
{
    [Fact]
    public async Task TheEndOfAMiniGameReachesTheEndedPlugInsAndReleasesItsPlayers()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IMiniGameEndedPlugIn, EndRecorder>();
        var (player, _) = await context.CreatePlayerAsync("Runner");
        var miniGame = new MiniGameContext(new BasicModel.MiniGameDefinition { MaximumPlayerCount = 1 }, context.GameContext, new GameMap(new BasicModel.GameMapDefinition()));

        await miniGame.OpenEntranceAsync();
        Assert.Equal(MiniGameEnterResult.Success, await miniGame.TryEnterAsync(player));
        Assert.Same(miniGame, player.CurrentMiniGame);
        await miniGame.StartAsync();
        await miniGame.EndAsync(player, [player]);

        // Fetches the instance the plug-in manager created, since the test never constructs the
        // recorder itself.
        var recorder = context.PlugInManager.GetActivePlugInsOf<EndRecorder>().Single();
        Assert.Equal([(miniGame, player)], recorder.Ended);
        Assert.Null(player.CurrentMiniGame);
        context.GameContext.Dispose();
    }

    [PlugIn]
    [Guid("3B9D2F1A-7C4E-4B8D-A1F2-C3D4E5F60718")]
    public sealed class EndRecorder : IMiniGameEndedPlugIn
    {
        public List<(MiniGameContext MiniGame, Player? Winner)> Ended { get; } = [];

        /// <summary>
        /// Keeps the game and winner of each call; the finishers are not recorded.
        /// </summary>
        public ValueTask MiniGameEndedAsync(MiniGameContext miniGame, Player? winner, IReadOnlyCollection<Player> finishers)
        {
            this.Ended.Add((miniGame, winner));
            return ValueTask.CompletedTask;
        }
    }
}
