namespace RENVOLOR.GameLogic.Views.Guild;

/// <summary>
/// The answer to a guild join request.
/// </summary>
public enum GuildRequestAnswerResult
{
    /// <summary>
    /// The request was refused.
    /// </summary>
    Refused,

    /// <summary>
    /// The request was accepted.
    /// </summary>
    Accepted,

    /// <summary>
    /// The guild is full.
    /// </summary>
    GuildFull,
}
