namespace RENVOLOR.GameLogic.PlugIns.AccountSafety;

/// <summary>
/// Returns the outcome of an item lock or unlock attempt.
/// </summary>
public enum ItemLockResult
{
    /// <summary>
    /// Locked is 0, so a default-initialized result reads as Locked.
    /// </summary>
    Locked,
    AlreadyLocked,
    UnlockCancelled,
    UnlockStarted,
    UnlockWaiting,
    Unlocked,
    NotLocked,
    TooMany,
    Off
}
