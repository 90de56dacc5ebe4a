namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The AccountState values.
/// </summary>
public enum AccountState
{
    Normal,
    Active,
    Banned,
    Blocked,
    CashShop,
    Channeling,
    Deleted,
    Disabled,
    Expired,
    FullyBlocked,
    GameMaster,
    GameMasterInvisible,
    Halted,
    Joining,
    Locked,
    Offline,
    Online,
    PendingPlayTestRegistration,
    PermaBanned,
    PermanentlyBlocked,
    PlayTestBanned,
    SecondaryBlocked,
    SwitchingCharacter,
    TempBanned,
    TemporarilyBanned,
    TemporarilyBlocked,
    TemporaryBlocked,
}
