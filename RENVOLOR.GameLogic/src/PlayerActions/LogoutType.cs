namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// The kind of logout.
/// </summary>
public enum LogoutType
{
    /// <summary>
    /// The game is closed; the player disconnects.
    /// </summary>
    CloseGame,

    /// <summary>
    /// The player leaves the world and goes back to the character selection.
    /// </summary>
    BackToCharacterSelection,
}
