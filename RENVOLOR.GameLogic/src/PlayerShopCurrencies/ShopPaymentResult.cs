namespace RENVOLOR.GameLogic.PlayerShopCurrencies;

/// <summary>
/// The result of paying a price in a player shop.
/// </summary>
public enum ShopPaymentResult
{
    /// <summary>The price was paid.</summary>
    Success,

    /// <summary>The payment failed, nothing was paid.</summary>
    Failed,

    /// <summary>The buyer hasn't enough of the currency.</summary>
    LackOfCurrency,

    /// <summary>The buyer has enough items of the currency, but none which sum up to the price.</summary>
    ExactAmountNotPayable,

    /// <summary>The inventory of the seller has no room for the paid items.</summary>
    SellerInventoryFull,

    /// <summary>The seller would hold more of the currency than possible.</summary>
    SellerOverflow,
}
