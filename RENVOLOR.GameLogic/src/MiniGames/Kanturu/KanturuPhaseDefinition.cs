namespace RENVOLOR.GameLogic.MiniGames.Kanturu;

/// <summary>
/// A phase of the Kanturu battle.
/// </summary>
public class KanturuPhaseDefinition
{
    /// <summary>
    /// Gets or sets the kind of the phase.
    /// </summary>
    public KanturuPhaseKind Kind { get; set; }

    /// <summary>
    /// Gets or sets the state which is shown during the phase.
    /// </summary>
    public KanturuState State { get; set; }

    /// <summary>
    /// Gets or sets the detail state which is shown during the phase.
    /// </summary>
    public byte DetailState { get; set; }

    /// <summary>
    /// Gets or sets the key of the message which is shown when the phase starts.
    /// </summary>
    public string StartMessageKey { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the time limit of the phase; <c>null</c> for none.
    /// </summary>
    public TimeSpan? TimeLimit { get; set; }

    /// <summary>
    /// Gets or sets the group whose deadline the phase shares; <c>null</c> when it has its own time limit.
    /// </summary>
    public KanturuWaveGroup? TimeLimitGroup { get; set; }

    /// <summary>
    /// Gets or sets the Nightmare of a <see cref="KanturuPhaseKind.Nightmare"/> phase.
    /// </summary>
    public KanturuNightmareDefinition? Nightmare { get; set; } = new();

    /// <summary>
    /// Gets or sets the transition of a <see cref="KanturuPhaseKind.Transition"/> phase.
    /// </summary>
    public KanturuTransitionDefinition? Transition { get; set; } = new();
}
