namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

/// <summary>
/// Names where a reset request comes from.
/// </summary>
public enum ResetSource
{
    /// <summary>
    /// A player resets their own character in game.
    /// </summary>
    Game,
    /// <summary>
    /// A player resets a character of their account in the website.
    /// </summary>
    Website,
    /// <summary>
    /// The website resets a character of its resellers in their name.
    /// </summary>
    Delegated
}
