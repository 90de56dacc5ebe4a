namespace RENVOLOR.GameLogic.MiniGames;

/// <summary>
/// The result of entering a mini game; the numbers are those of 001's Blood Castle and Chaos Castle enter results.
/// </summary>
public enum MiniGameEnterResult
{
    /// <summary>The player entered.</summary>
    Success = 0,

    /// <summary>The player may not enter (already in a game, no master class, no ticket).</summary>
    Failed = 1,

    /// <summary>The entrance isn't open.</summary>
    NotOpen = 2,

    /// <summary>The character's level is above the maximum.</summary>
    CharacterLevelTooHigh = 3,

    /// <summary>The character's level is below the minimum.</summary>
    CharacterLevelTooLow = 4,

    /// <summary>The game is full.</summary>
    Full = 5,

    /// <summary>The player hasn't the entrance fee.</summary>
    NotEnoughMoney = 7,

    /// <summary>A player killer may not enter.</summary>
    PlayerKillerCantEnter = 8,
}
