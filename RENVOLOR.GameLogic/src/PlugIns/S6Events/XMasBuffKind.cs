namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>
/// The kinds of the christmas effects which protect or heal a character.
/// </summary>
public enum XMasBuffKind
{
    /// <summary>
    /// Increases damage of the player.
    /// </summary>
    BlessingOfChristmas = 91,

    /// <summary>
    /// Continuously heals the player.
    /// </summary>
    SantaHealing = 92,

    /// <summary>
    /// Reduces damage received by the player.
    /// </summary>
    SantaProtection = 93
}
