/*
 * Moves account-bound cash shop coins from a player-store buyer to the seller. CheckFunds only
 * compares a balance with the price. TryPayAsync charges the buyer, records a receipt and saves,
 * and undoes both if the save fails or throws; only after a successful save does it credit the
 * seller and record the seller's receipt. The notify methods send each side a localized message
 * with the amount and currency name. Both CheckFunds and TryPayAsync return Failed when the price
 * has no coin type or an account they need is missing.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CashShop;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlayerShopCurrencies;

/// <summary>
/// Charges and pays through the buyer's and the seller's own account balances. Which balance is
/// used follows the <see cref="CashShopCoinType"/> the listing declares.
/// </summary>
public sealed class AccountCoinShopCurrencyExchange : IShopCurrencyExchange
{
    /// <summary>
    /// Read-only: changes no balance. A missing coin type or buyer account gives Failed rather than
    /// LackOfCurrency.
    /// </summary>
    public ShopPaymentResult CheckFunds(Player buyer, ShopPrice price)
    {
        if (price.CoinType is not { } coinType
            || buyer.Account is not { } buyerAccount)
        {
            return ShopPaymentResult.Failed;
        }

        return buyerAccount.GetCashShopCoins(coinType) >= price.Amount
            ? ShopPaymentResult.Success
            : ShopPaymentResult.LackOfCurrency;
    }

    public async ValueTask<ShopPaymentResult> TryPayAsync(ShopPurchase purchase)
    {
        if (purchase.Price.CoinType is not { } coinType
            || purchase.Buyer.Account is not { } buyerAccount
            || purchase.Seller.Account is not { } sellerAccount)
        {
            return ShopPaymentResult.Failed;
        }

        // Runs before the balance is read, so the funds check below uses the balance after pending
        // grants are applied.
        await purchase.Buyer.ApplyPendingCashShopCoinGrantsAsync().ConfigureAwait(false);

        int buyerBalance = buyerAccount.GetCashShopCoins(coinType);
        if (buyerBalance < purchase.Price.Amount)
        {
            return ShopPaymentResult.LackOfCurrency;
        }

        // Read as long so the sum cannot overflow int. For example, a seller at int.MaxValue - 5
        // buying into a price of 10 gives a sum above int.MaxValue, which returns SellerOverflow
        // before anything is charged.
        long sellerBalance = sellerAccount.GetCashShopCoins(coinType);
        if (sellerBalance + purchase.Price.Amount > int.MaxValue)
        {
            return ShopPaymentResult.SellerOverflow;
        }

        // The charge and its receipt belong to the buyer's account.
        buyerAccount.SetCashShopCoins(coinType, buyerBalance - purchase.Price.Amount);
        // The receipt is kept in a variable so it can be removed if the save below does not
        // succeed.
        var receipt = CashShopBalanceReceipt.Record(
            purchase.Buyer.PersistenceContext,
            buyerAccount,
            coinType,
            -purchase.Price.Amount,
            CashShopBalanceReason.PlayerStoreCharge,
            purchase.Seller.SelectedCharacter?.Name);

        bool saved;
        try
        {
            saved = await purchase.Buyer.SaveProgressAsync().ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            purchase.Buyer.Logger.LogError(
                exception,
                "Couldn't save the account of {buyer} after paying {price} {coinType} in the store of {seller}.",
                purchase.Buyer,
                purchase.Price.Amount,
                coinType,
                purchase.Seller);
            saved = false;
        }

        // Restores the balance captured before the charge and removes the buyer's receipt, so a
        // failed save leaves neither the charge nor its record on the buyer's account.
        if (!saved)
        {
            buyerAccount.SetCashShopCoins(coinType, buyerBalance);
            await CashShopBalanceReceipt.RemoveAsync(purchase.Buyer.PersistenceContext, receipt).ConfigureAwait(false);
            return ShopPaymentResult.Failed;
        }

        // Credit the seller with the same coins, capped at the largest balance an account can hold.
        long creditedSellerBalance = sellerAccount.GetCashShopCoins(coinType);
        int updatedSellerBalance = (int)Math.Min(
            creditedSellerBalance + purchase.Price.Amount,
            int.MaxValue);
        sellerAccount.SetCashShopCoins(coinType, updatedSellerBalance);

        // The receipt is bound to the seller's account: the line is the seller's to review.
        // The amount is the net effect on his balance, which the overflow cap may have lowered.
        _ = CashShopBalanceReceipt.Record(
            purchase.Seller.PersistenceContext,
            sellerAccount,
            coinType,
            (int)(updatedSellerBalance - creditedSellerBalance),
            CashShopBalanceReason.PlayerStoreSale,
            purchase.Buyer.SelectedCharacter?.Name);
        // Logged only once both sides have been updated.
        purchase.Buyer.Logger.LogInformation(
            "{buyer} paid {price} {coinType} to {seller} for an item of the player store.",
            purchase.Buyer,
            purchase.Price.Amount,
            coinType,
            purchase.Seller);

        return ShopPaymentResult.Success;
    }

    /// <summary>
    /// Shows the price amount with a currency name looked up for the seller.
    /// </summary>
    public ValueTask NotifySellerAsync(ShopPurchase purchase) =>
        purchase.Seller.ShowLocalizedBlueMessageAsync(
            nameof(Properties.PlayerMessage.PlayerShopCoinsReceived),
            purchase.Price.Amount,
            ShopPrices.GetCurrencyName(purchase.Seller, purchase.Price));

    public ValueTask NotifyBuyerAsync(ShopPurchase purchase) =>
        purchase.Buyer.ShowLocalizedBlueMessageAsync(
            nameof(Properties.PlayerMessage.PlayerShopCoinsPaid),
            purchase.Price.Amount,
            ShopPrices.GetCurrencyName(purchase.Buyer, purchase.Price));
}
