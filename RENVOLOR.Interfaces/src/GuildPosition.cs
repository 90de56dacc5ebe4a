namespace RENVOLOR.Interfaces;

/// <summary>
/// The position of a member in a guild. A higher value is a higher position.
/// </summary>
public enum GuildPosition : byte
{
    /// <summary>A member without a special position.</summary>
    NormalMember,

    /// <summary>The battle master.</summary>
    BattleMaster,

    /// <summary>The assistant of the guild master.</summary>
    AssistantMaster,

    /// <summary>The guild master.</summary>
    GuildMaster,
}
