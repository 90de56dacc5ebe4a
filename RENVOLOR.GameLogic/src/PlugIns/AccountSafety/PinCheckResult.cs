namespace RENVOLOR.GameLogic.PlugIns.AccountSafety;

/// <summary>
/// Returns the outcome of a vault PIN check.
/// </summary>
public enum PinCheckResult
{
    /// <summary>
    /// Ok is 0, so a default-initialized result reads as a passed check.
    /// </summary>
    Ok,
    Wrong,
    LockedOut,
    NoPin
}
