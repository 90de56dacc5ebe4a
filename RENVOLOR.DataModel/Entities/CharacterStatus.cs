/*
 * Lists character status codes. Several names are aliases that share one numeric value, so
 * comparisons treat them as the same status.
 */
namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The CharacterStatus values.
/// </summary>
public enum CharacterStatus
{
    Normal = 0,
    NormalCharacter = Normal,
    CommonUser = Normal,
    Commoner = Normal,
    Enabled = Normal,
    Blocked = 1,
    CashShop = 2,
    PlayerKillWarning = 3,
    GameMaster = 32,
    Gamemaster = GameMaster,
    GameMasterLevel3 = GameMaster,
}
