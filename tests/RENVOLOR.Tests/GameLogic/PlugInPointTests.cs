/*
 * Checks that a player state change is passed to an active IPlayerStateChangedPlugIn through the
 * manager's plug-in point. The recorder stores each pair of previous and current state.
 */
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Tests.GameLogic;

public class PlugInPointTests
{
    [Fact]
    public async Task PlayerStateChangeReachesTheActivePlugInThroughTheProxy()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IPlayerStateChangedPlugIn, StateRecorder>();
        var (player, _) = await context.CreatePlayerAsync("Someone");

        // A new player starts in Initial, so this step records exactly one pair.
        await player.PlayerState.TryAdvanceToAsync(PlayerState.LoginScreen);

        // Fetches the recorder the manager created at registration.
        var recorder = context.PlugInManager.GetActivePlugInsOf<StateRecorder>().Single();
        Assert.Equal([(PlayerState.Initial, PlayerState.LoginScreen)], recorder.Changes);
    }

    [PlugIn]
    [Guid("0B8C1D2E-3F40-4A5B-9C6D-7E8F9A0B1C2D")]
    public sealed class StateRecorder : IPlayerStateChangedPlugIn
    {
        public List<(State Previous, State Current)> Changes { get; } = [];

        public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
        {
            this.Changes.Add((previousState, currentState));
            return ValueTask.CompletedTask;
        }
    }
}
