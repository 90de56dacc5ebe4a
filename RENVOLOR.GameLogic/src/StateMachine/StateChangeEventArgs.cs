using System.ComponentModel;

namespace RENVOLOR.GameLogic.StateMachine;

/// <summary>
/// The arguments of a state change which is about to happen; a handler may cancel it.
/// </summary>
public sealed class StateChangeEventArgs : CancelEventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="StateChangeEventArgs"/> class.
    /// </summary>
    /// <param name="currentState">The current state.</param>
    /// <param name="nextState">The next state.</param>
    public StateChangeEventArgs(State currentState, State nextState)
    {
        this.CurrentState = currentState;
        this.NextState = nextState;
    }

    /// <summary>
    /// Gets the current state.
    /// </summary>
    public State CurrentState { get; }

    /// <summary>
    /// Gets the next state.
    /// </summary>
    public State NextState { get; }
}
