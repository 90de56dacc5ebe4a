namespace RENVOLOR.GameLogic;

/// <summary>
/// The state of a <see cref="DuelRoom"/>.
/// </summary>
public enum DuelState
{
    /// <summary>
    /// The duel is requested and waits for the answer of the requested player.
    /// </summary>
    DuelRequested,

    /// <summary>
    /// The duel runs; kills count as score.
    /// </summary>
    DuelStarted,

    /// <summary>
    /// A duelist reached the maximum score; the duel is finishing.
    /// </summary>
    Finishing,

    /// <summary>
    /// The duel is over; its area is free for another duel.
    /// </summary>
    Completed,
}
