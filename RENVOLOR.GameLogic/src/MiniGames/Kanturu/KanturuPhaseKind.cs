namespace RENVOLOR.GameLogic.MiniGames.Kanturu;

/// <summary>
/// The kind of a phase of the Kanturu battle, which decides the block that runs it.
/// </summary>
public enum KanturuPhaseKind
{
    /// <summary>
    /// The battle against the Nightmare.
    /// </summary>
    Nightmare,

    /// <summary>
    /// The cinematic and teleport between two battles.
    /// </summary>
    Transition,
}
