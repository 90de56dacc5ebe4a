namespace RENVOLOR.GameLogic.PlugIns.GiftCodes;

/// <summary>
/// Returns the delivery status of a gift code's wallet coins.
/// </summary>
public enum GiftCodeCoinsResult
{
    /// <summary>
    /// Given is 0, so a default result reads as delivered.
    /// </summary>
    Given,
    AlreadyGiven,
    NoAccount,
    Failed
}
