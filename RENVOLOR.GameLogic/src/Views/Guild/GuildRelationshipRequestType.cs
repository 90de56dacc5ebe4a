namespace RENVOLOR.GameLogic.Views.Guild;

/// <summary>
/// Whether a guild relationship is requested to be joined or left.
/// </summary>
public enum GuildRelationshipRequestType
{
    /// <summary>
    /// Undefined request.
    /// </summary>
    Undefined,

    /// <summary>
    /// The relationship is to be joined.
    /// </summary>
    Join,

    /// <summary>
    /// The relationship is to be left.
    /// </summary>
    Leave,
}
