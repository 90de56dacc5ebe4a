namespace RENVOLOR.GameLogic.MiniGames;

/// <summary>
/// The state of a mini game.
/// </summary>
public enum MiniGameState
{
    /// <summary>
    /// The mini game is created, but its entrance is not open yet.
    /// </summary>
    Created,

    /// <summary>
    /// The entrance is open; players may enter.
    /// </summary>
    Open,

    /// <summary>
    /// The game is played.
    /// </summary>
    Playing,

    /// <summary>
    /// The game has ended; the players leave.
    /// </summary>
    Ended,
}
