namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The CharacterStatus values.
/// </summary>
public enum CharacterStatus
{
    Normal,
    Blocked,
    CashShop,
    CommonUser,
    Commoner,
    Enabled,
    GameMaster,
    GameMasterLevel3,
    Gamemaster,
    NormalCharacter,
    PlayerKillWarning,
}
