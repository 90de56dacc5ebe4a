namespace RENVOLOR.GameLogic.PlugIns.ItemMarket;

/// <summary>
/// The outcome of a buy claim on a listing, with its fee and net amount.
/// </summary>
public sealed record MarketBuyClaim(
    MarketClaimResult Result,
    MarketListing Listing,
    int FeeAmount,
    int NetAmount);
