/*
 * Checks two rules of the state machine. A transition the current state does not allow is refused.
 * A transition cancelled by a CurrentStateChanging handler is refused as well. Both checks also
 * confirm the state is left unchanged.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.StateMachine;

namespace RENVOLOR.Tests.GameLogic;

public class PlayerStateTests
{
    [Fact]
    public async Task TransitionWhichTheStateDoesNotAllowIsRefused()
    {
        var machine = new StateMachine(PlayerState.Initial);

        // Initial cannot go straight to EnteredWorld, so the call returns false.
        Assert.False(await machine.TryAdvanceToAsync(PlayerState.EnteredWorld));
        Assert.Same(PlayerState.Initial, machine.CurrentState);

        Assert.True(await machine.TryAdvanceToAsync(PlayerState.LoginScreen));
        Assert.Same(PlayerState.LoginScreen, machine.CurrentState);
    }

    [Fact]
    public async Task CancelledTransitionKeepsTheState()
    {
        var machine = new StateMachine(PlayerState.Disconnected);
        // Cancels every change, so no transition can succeed.
        machine.CurrentStateChanging += args =>
        {
            args.Cancel = true;
            return ValueTask.CompletedTask;
        };

        Assert.False(await machine.TryAdvanceToAsync(PlayerState.Finished));
        Assert.Same(PlayerState.Disconnected, machine.CurrentState);
    }
}
