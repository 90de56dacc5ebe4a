namespace RENVOLOR.GameLogic;

/// <summary>
/// A state of a <see cref="StateMachine.StateMachine"/>, with the states it may advance to.
/// </summary>
public sealed class State
{
    /// <summary>
    /// Initializes a new instance of the <see cref="State"/> class.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <param name="name">The name.</param>
    public State(Guid id, string name)
    {
        this.Id = id;
        this.Name = name;
    }

    /// <summary>
    /// Gets the id.
    /// </summary>
    public Guid Id { get; }

    /// <summary>
    /// Gets the name.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the states which this state may advance to.
    /// </summary>
    public IList<State> PossibleTransitions { get; } = new List<State>();

    /// <inheritdoc />
    public override string ToString() => this.Name;
}
