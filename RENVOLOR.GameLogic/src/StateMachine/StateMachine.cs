using Nito.AsyncEx;

namespace RENVOLOR.GameLogic.StateMachine;

/// <summary>
/// A state machine which only advances along the transitions of its current state.
/// </summary>
public class StateMachine
{
    private readonly AsyncLock syncLock = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="StateMachine"/> class.
    /// </summary>
    /// <param name="initialState">The initial state.</param>
    public StateMachine(State initialState)
    {
        this.CurrentState = initialState;
    }

    /// <summary>
    /// Is raised before the state changes; the change doesn't happen when a handler cancels it.
    /// </summary>
    public event Func<StateChangeEventArgs, ValueTask>? CurrentStateChanging;

    /// <summary>
    /// Is raised after the state changed, with the previous and the current state.
    /// </summary>
    public event Func<State, State, ValueTask>? CurrentStateChanged;

    /// <summary>
    /// Gets the current state.
    /// </summary>
    public State CurrentState { get; private set; }

    /// <summary>
    /// Tries to advance to the next state.
    /// </summary>
    /// <param name="nextState">The next state.</param>
    /// <returns><c>true</c> if the current state allows the transition and no handler cancelled it.</returns>
    public async ValueTask<bool> TryAdvanceToAsync(State nextState)
    {
        State previousState;
        using (await this.syncLock.LockAsync().ConfigureAwait(false))
        {
            previousState = this.CurrentState;
            if (!previousState.PossibleTransitions.Contains(nextState))
            {
                return false;
            }

            if (this.CurrentStateChanging is { } changing)
            {
                var args = new StateChangeEventArgs(previousState, nextState);
                await changing(args).ConfigureAwait(false);
                if (args.Cancel)
                {
                    return false;
                }
            }

            this.CurrentState = nextState;
        }

        if (this.CurrentStateChanged is { } changed)
        {
            await changed(previousState, nextState).ConfigureAwait(false);
        }

        return true;
    }
}
