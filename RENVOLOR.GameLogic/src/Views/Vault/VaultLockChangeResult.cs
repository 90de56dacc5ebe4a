namespace RENVOLOR.GameLogic.Views.Vault;

/// <summary>
/// The result of a change of the vault lock.
/// </summary>
public enum VaultLockChangeResult
{
    /// <summary>
    /// The vault was unlocked.
    /// </summary>
    Unlocked,

    /// <summary>
    /// The vault wasn't unlocked because the pin was wrong.
    /// </summary>
    UnlockFailedByWrongPin,

    /// <summary>
    /// The pin wasn't set because the vault is locked.
    /// </summary>
    SetPinFailedBecauseLock,

    /// <summary>
    /// The pin wasn't removed because the password was wrong.
    /// </summary>
    RemovePinFailedByWrongPassword,
}
