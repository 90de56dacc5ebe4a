namespace RENVOLOR.GameLogic.Views.Guild;

/// <summary>
/// The kind of relationship between two guilds.
/// </summary>
public enum GuildRelationshipType
{
    /// <summary>
    /// No relationship.
    /// </summary>
    Undefined,

    /// <summary>
    /// The guilds are allied.
    /// </summary>
    Alliance,

    /// <summary>
    /// The guilds are hostile.
    /// </summary>
    Hostility,
}
