namespace RENVOLOR.GameLogic.PlugIns.GiftCodes;

/// <summary>
/// Returns the validation status of a gift code try.
/// </summary>
public enum GiftCodeResult
{
    /// <summary>
    /// Ok is 0, so a default result passes. Inserting a reason shifts all later numbers.
    /// </summary>
    Ok,
    Invalid,
    TooManyTries,
    Disabled,
    NotStarted,
    Ended,
    UsedUp,
    AlreadyUsedAccount,
    AlreadyUsedCharacter,
    BatchCodeUsed,
    LevelTooLow,
    LevelTooHigh,
    ResetsTooLow,
    ResetsTooHigh,
    WrongClass,
    AlreadyUsedNetwork,
    AlreadyUsedDevice,
    NetworkAddressUnknown,

    /// <summary>The name the website's callers use for <see cref="Ok"/>.</summary>
    Success = Ok,
}
