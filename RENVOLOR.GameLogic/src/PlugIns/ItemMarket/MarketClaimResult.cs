namespace RENVOLOR.GameLogic.PlugIns.ItemMarket;

/// <summary>
/// Returns how claiming the proceeds of a sold listing turned out.
/// </summary>
public enum MarketClaimResult
{
    /// <summary>
    /// Claimed is 0, so a default result reads as a successful claim.
    /// </summary>
    Claimed,
    Disabled,
    AlreadySoldOrMissing,
    CannotBuyOwnListing
}
