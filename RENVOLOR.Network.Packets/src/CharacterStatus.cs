namespace RENVOLOR.Network.Packets;

/// <summary>
/// The status a character needs, as sent in the chat command list. The numbers are those of the data
/// model's character status, so the game server casts one into the other.
/// </summary>
public enum CharacterStatus : byte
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
