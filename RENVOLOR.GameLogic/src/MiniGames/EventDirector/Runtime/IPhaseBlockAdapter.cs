using RENVOLOR.GameLogic.MiniGames.Kanturu;

namespace RENVOLOR.GameLogic.MiniGames.EventDirector.Runtime;

/// <summary>
/// Runs one block of an event's phase sequence.
/// </summary>
internal interface IPhaseBlockAdapter
{
    /// <summary>
    /// Gets the kind of phase which this adapter runs.
    /// </summary>
    KanturuPhaseKind Kind { get; }

    /// <summary>
    /// Runs the block.
    /// </summary>
    /// <param name="definition">The phase definition.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns><c>true</c> once the block completed.</returns>
    Task<bool> RunAsync(KanturuPhaseDefinition definition, CancellationToken cancellationToken);
}
