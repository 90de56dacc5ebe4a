namespace RENVOLOR.GameLogic.PlugIns.JewelBank;

/// <summary>
/// Returns how a jewel storage request turned out.
/// </summary>
public enum JewelBankResult
{
    /// <summary>
    /// Ok is 0, so a default result reads as a success.
    /// </summary>
    Ok,
    Disabled,
    JewelNotAllowed,
    InvalidAmount,
    CapacityExceeded,
    InsufficientBalance
}
