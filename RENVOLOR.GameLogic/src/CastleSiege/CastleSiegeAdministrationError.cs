namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// The reasons for which an administrator's castle siege action is refused.
/// </summary>
public enum CastleSiegeAdministrationError
{
    /// <summary>
    /// No error.
    /// </summary>
    None,

    /// <summary>
    /// The game server is not found or not running.
    /// </summary>
    ServerNotFound,

    /// <summary>
    /// The castle siege is disabled or not running on the server.
    /// </summary>
    Disabled,

    /// <summary>
    /// The action isn't possible in the current state of the siege.
    /// </summary>
    InvalidState,

    /// <summary>
    /// The guild is not found.
    /// </summary>
    GuildNotFound,

    /// <summary>
    /// A given value is out of its range.
    /// </summary>
    InvalidValue,
}
