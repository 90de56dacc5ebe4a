namespace RENVOLOR.GameLogic.PlayerShopCurrencies;

/// <summary>
/// Checks and executes the payment of a price of one currency in a player shop.
/// </summary>
public interface IShopCurrencyExchange
{
    /// <summary>
    /// Checks whether the buyer can pay the price.
    /// </summary>
    /// <param name="buyer">The buyer.</param>
    /// <param name="price">The price.</param>
    /// <returns>The result of the check.</returns>
    ShopPaymentResult CheckFunds(Player buyer, ShopPrice price);

    /// <summary>
    /// Tries to pay the price of the purchase from the buyer to the seller.
    /// </summary>
    /// <param name="purchase">The purchase.</param>
    /// <returns>The result of the payment.</returns>
    ValueTask<ShopPaymentResult> TryPayAsync(ShopPurchase purchase);

    /// <summary>
    /// Shows the seller what he received.
    /// </summary>
    /// <param name="purchase">The paid purchase.</param>
    /// <returns>The task.</returns>
    ValueTask NotifySellerAsync(ShopPurchase purchase);

    /// <summary>
    /// Shows the buyer what he paid.
    /// </summary>
    /// <param name="purchase">The paid purchase.</param>
    /// <returns>The task.</returns>
    ValueTask NotifyBuyerAsync(ShopPurchase purchase);
}
