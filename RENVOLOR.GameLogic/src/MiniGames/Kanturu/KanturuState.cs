namespace RENVOLOR.GameLogic.MiniGames.Kanturu;

/// <summary>
/// The state of the Kanturu refinery event, as it is shown to the players.
/// </summary>
public enum KanturuState : byte
{
    /// <summary>
    /// No battle is going on.
    /// </summary>
    None,

    /// <summary>
    /// The event waits for its players.
    /// </summary>
    Standby,

    /// <summary>
    /// The battle against Maya.
    /// </summary>
    Maya,

    /// <summary>
    /// The battle against the Nightmare.
    /// </summary>
    Nightmare,

    /// <summary>
    /// The refinery tower is open.
    /// </summary>
    Tower,

    /// <summary>
    /// The event has ended.
    /// </summary>
    End,
}
