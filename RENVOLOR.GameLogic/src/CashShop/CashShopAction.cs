using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.Views.CashShop;

namespace RENVOLOR.GameLogic.CashShop;

/// <summary>
/// The player's use of the cash shop: opening it (the coins and the packages for sale are shown), closing it, and
/// buying a package, which is paid in the package's coin type, recorded by a <see cref="CashShopPurchaseReceipt"/> and
/// delivered product by product through the delivery of <see cref="CashShopProductDelivery"/>.
/// </summary>
public class CashShopAction
{
    /// <summary>
    /// Opens the cash shop, while the cash shop feature is active and configured.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>Whether the shop is open.</returns>
    public async ValueTask<bool> OpenAsync(Player player)
    {
        if (await ArenaRules.RefuseAsync(player, ArenaRules.Action.CashShop).ConfigureAwait(false))
        {
            return false;
        }

        if (player.Account is not { } account || player.GameContext.Configuration.CashShopConfiguration is not { } configuration
            || CashShopFeaturePlugIn.GetSettings(player.GameContext) is null)
        {
            await player.ShowBlueMessageAsync("The cash shop is closed.").ConfigureAwait(false);
            return false;
        }

        player.IsCashShopOpen = true;
        await player.InvokeViewPlugInAsync<ICashShopViewPlugIn>(p => p.ShowPointsAsync(account)).ConfigureAwait(false);
        foreach (var package in configuration.Packages.Where(p => p.IsForSale).OrderBy(p => p.PackageSequence))
        {
            await player.ShowBlueMessageAsync($"cash shop package {package.PackageSequence}: {package.Name.ValueInNeutralLanguage}, {package.Price} {package.CoinType}").ConfigureAwait(false);
        }

        return true;
    }

    /// <summary>
    /// Closes the cash shop.
    /// </summary>
    /// <param name="player">The player.</param>
    public void Close(Player player) => player.IsCashShopOpen = false;

    /// <summary>
    /// Buys the package of the number (its package sequence) for the player's account, while the shop is open. The
    /// price is taken once the first product is delivered; a package the account can't pay, or whose first product
    /// can't be delivered, is refused and costs nothing.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="packageNumber">The package sequence of the package.</param>
    /// <returns>Whether the package was bought.</returns>
    public async ValueTask<bool> BuyAsync(Player player, int packageNumber)
    {
        if (await ArenaRules.RefuseAsync(player, ArenaRules.Action.CashShop).ConfigureAwait(false))
        {
            return false;
        }

        if (!player.IsCashShopOpen || player.Account is not { } account)
        {
            await player.ShowBlueMessageAsync("Open the cash shop first.").ConfigureAwait(false);
            return false;
        }

        var package = player.GameContext.Configuration.CashShopConfiguration?.Packages
            .FirstOrDefault(p => p.IsForSale && p.PackageSequence == packageNumber);
        var deliveries = package?.Products.Select(product => (Product: product, Delivery: CashShopProductDelivery.GetDelivery(player.GameContext, product))).ToList();
        if (package is null || deliveries is not { Count: > 0 } || deliveries.Any(d => d.Delivery is null))
        {
            await player.ShowBlueMessageAsync($"The cash shop package {packageNumber} isn't for sale.").ConfigureAwait(false);
            return false;
        }

        if (account.GetCashShopCoins(package.CoinType) < package.Price)
        {
            await player.ShowBlueMessageAsync($"Not enough {package.CoinType} for {package.Name.ValueInNeutralLanguage}: it costs {package.Price}.").ConfigureAwait(false);
            return false;
        }

        var delivered = 0;
        foreach (var (product, delivery) in deliveries)
        {
            var result = await delivery!.DeliverAsync(player, product).ConfigureAwait(false);
            if (result != CashShopUseResult.Success)
            {
                await player.ShowBlueMessageAsync($"{product.ItemDefinition?.Name.ValueInNeutralLanguage} of {package.Name.ValueInNeutralLanguage} wasn't delivered: {result}.").ConfigureAwait(false);
                if (delivered == 0)
                {
                    return false;
                }

                break;
            }

            if (delivered++ == 0)
            {
                this.Pay(player, package);
            }

            await delivery.DeliveredAsync(player, product).ConfigureAwait(false);
        }

        await player.SaveProgressAsync().ConfigureAwait(false);
        await player.ShowBlueMessageAsync($"Bought {package.Name.ValueInNeutralLanguage} for {package.Price} {package.CoinType}.").ConfigureAwait(false);
        await player.InvokeViewPlugInAsync<ICashShopViewPlugIn>(p => p.ShowPointsAsync(account)).ConfigureAwait(false);
        return true;
    }

    private void Pay(Player player, CashShopPackage package)
    {
        var account = player.Account!;
        if (package.Price > 0)
        {
            account.SetCashShopCoins(package.CoinType, account.GetCashShopCoins(package.CoinType) - package.Price);
        }

        CashShopPurchaseReceipt.Create(player.PersistenceContext, account, package, package.Price, null);
    }
}
