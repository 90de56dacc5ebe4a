namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Names which player attribute stands at a tokenized chat command value, so the client
/// can request the matching value-reference data.
/// </summary>
public enum ChatCommandValueReference
{
    /// <summary>
    /// The numbers are explicit. Keep each one fixed, because the client requests data by this
    /// value.
    /// </summary>
    None = 0,
    CharacterName = 1,
    AccountName = 2,
    GuildName = 3,
    Map = 4,
    MapCoordinateX = 5,
    MapCoordinateY = 6,
    ItemGroup = 7,
    ItemNumber = 8,
    MonsterNumber = 9,
    ObjectId = 10,
    SkillNumber = 11,
    LanguageIsoCode = 12
}
