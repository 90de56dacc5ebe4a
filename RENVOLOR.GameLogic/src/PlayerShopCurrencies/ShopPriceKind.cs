namespace RENVOLOR.GameLogic.PlayerShopCurrencies;

/// <summary>
/// The currency of a price in a player shop.
/// </summary>
public enum ShopPriceKind
{
    /// <summary>The price is paid in zen, the money of the inventory.</summary>
    Zen,

    /// <summary>The price is paid in items of a definition, e.g. jewels.</summary>
    Item,

    /// <summary>The price is paid in coins of the account.</summary>
    AccountCoin,
}
