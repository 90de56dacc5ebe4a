namespace RENVOLOR.GameLogic.PlugIns.ItemMarket;

/// <summary>
/// Names the currency of an item market listing.
/// Binary values must stay in sync with its in-game twin.
/// </summary>
public enum MarketCurrency
{
    /// <summary>
    /// This uses the same order as the first four EscrowCurrency values, from Zen at 0 to
    /// GoblinPoints at 3.
    /// </summary>
    Zen,
    WCoinC,
    WCoinP,
    GoblinPoints
}
