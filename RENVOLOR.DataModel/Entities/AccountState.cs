/*
 * Lists account states where several names are aliases of one number, so Banned, Blocked and
 * PermaBanned compare equal and can't be told apart once stored.
 */
namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The AccountState values.
/// </summary>
public enum AccountState
{
    Normal = 0,
    Active = Normal,
    GameMaster = 2,
    GameMasterInvisible = 3,
    TemporarilyBanned = 4,
    TempBanned = TemporarilyBanned,
    TemporarilyBlocked = TemporarilyBanned,
    TemporaryBlocked = TemporarilyBanned,
    Banned = 5,
    PermaBanned = Banned,
    PermanentlyBlocked = Banned,
    Blocked = Banned,
    Deleted = 6,
    Disabled = 7,
    Locked = 8,
    Halted = 9,
    Expired = 10,
    SecondaryBlocked = 11,
    FullyBlocked = 12,
    PendingPlayTestRegistration = 13,
    PlayTestBanned = 14,
    /// <summary>
    /// Offline through CashShop reuse the values above; only Online has a value of its own, 1.
    /// </summary>
    Offline = Normal,
    Online = 1,
    Joining = GameMaster,
    Channeling = GameMasterInvisible,
    SwitchingCharacter = TemporarilyBanned,
    CashShop = Banned,
}
