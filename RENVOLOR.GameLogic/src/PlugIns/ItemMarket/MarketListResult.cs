namespace RENVOLOR.GameLogic.PlugIns.ItemMarket;

/// <summary>
/// Returns how listing an item on the item market turned out.
/// </summary>
public enum MarketListResult
{
    /// <summary>
    /// Success is 0, so a default result reads as listed.
    /// </summary>
    Success,
    Disabled,
    CurrencyDisabled,
    ItemBanned,
    InvalidPrice,
    ListingLimitReached
}
