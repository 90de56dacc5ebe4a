/*
 * Moves a zen price from buyer to seller in a player shop: TryPayAsync credits the seller before
 * debiting the buyer and takes the credit back if the debit fails, and the notify methods refresh
 * each side's money display.
 */
using RENVOLOR.GameLogic.Views.Inventory;

namespace RENVOLOR.GameLogic.PlayerShopCurrencies;

/// <summary>
/// Pays prices in zen: the money moves from the inventory of the buyer to the inventory of the seller.
/// </summary>
public sealed class ZenShopCurrencyExchange : IShopCurrencyExchange
{
    /// <inheritdoc />
    public ShopPaymentResult CheckFunds(Player buyer, ShopPrice price) =>
        buyer.Money >= price.Amount ? ShopPaymentResult.Success : ShopPaymentResult.LackOfCurrency;

    /// <inheritdoc />
    public ValueTask<ShopPaymentResult> TryPayAsync(ShopPurchase purchase)
    {
        var amount = purchase.Price.Amount;
        // A buyer with 900 zen and a price of 1000 gets LackOfCurrency here, with neither side's
        // money touched.
        if (purchase.Buyer.Money < amount)
        {
            return ValueTask.FromResult(ShopPaymentResult.LackOfCurrency);
        }

        // Crediting first means a seller who would overflow is found before the buyer loses
        // anything.
        if (!purchase.Seller.TryAddMoney(amount))
        {
            return ValueTask.FromResult(ShopPaymentResult.SellerOverflow);
        }

        if (!purchase.Buyer.TryRemoveMoney(amount))
        {
            // Takes back the seller's credit so no zen is created when the buyer's removal fails.
            purchase.Seller.TryRemoveMoney(amount);
            return ValueTask.FromResult(ShopPaymentResult.LackOfCurrency);
        }

        return ValueTask.FromResult(ShopPaymentResult.Success);
    }

    /// <inheritdoc />
    public ValueTask NotifySellerAsync(ShopPurchase purchase) =>
        purchase.Seller.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync());

    /// <inheritdoc />
    public ValueTask NotifyBuyerAsync(ShopPurchase purchase) =>
        purchase.Buyer.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync());
}
