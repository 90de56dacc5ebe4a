namespace RENVOLOR.GameLogic.MiniGames.Kanturu;

/// <summary>
/// A runner of one kind of phase of the Kanturu battle.
/// </summary>
internal interface IKanturuPhase
{
    /// <summary>
    /// Gets the kind of phase which this runner runs.
    /// </summary>
    KanturuPhaseKind Phase { get; }

    /// <summary>
    /// Runs the phase.
    /// </summary>
    /// <param name="phase">The phase.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns><c>true</c> when the phase was won.</returns>
    Task<bool> RunAsync(KanturuPhaseDefinition phase, CancellationToken cancellationToken);
}
