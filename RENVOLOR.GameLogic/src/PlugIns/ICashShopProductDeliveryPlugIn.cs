using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Views.CashShop;
using RENVOLOR.PlugIns;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// A strategy plug-in which delivers a cash shop product that isn't put into the player's inventory.
/// The strategy is selected by the item of the product.
/// </summary>
[Guid("20903A72-1358-4AB7-A338-DB44E79EB656")]
[PlugInPoint("Cash shop product delivery", "Strategies which deliver cash shop products that aren't put into the inventory, selected by the item of the product.")]
public interface ICashShopProductDeliveryPlugIn : IStrategyPlugIn<ItemIdentifier>
{
    /// <summary>Determines whether this strategy can deliver the <paramref name="product"/>.</summary>
    /// <param name="product">The product which is subject to be delivered.</param>
    /// <returns>Whether this strategy can deliver the <paramref name="product"/>.</returns>
    bool CanDeliver(CashShopProduct product);

    /// <summary>
    /// Delivers the <paramref name="product"/> to the <paramref name="player"/>.
    /// </summary>
    /// <param name="player">The player who bought the product.</param>
    /// <param name="product">The product to deliver.</param>
    /// <returns>The result of the use.</returns>
    ValueTask<CashShopUseResult> DeliverAsync(Player player, CashShopProduct product);

    /// <summary>
    /// Called after the product has been delivered. Allows the strategy to persist per-player state.
    /// The default implementation does nothing.
    /// </summary>
    /// <param name="player">The player the product has been delivered to.</param>
    /// <param name="product">The delivered product.</param>
    /// <returns>A <see cref="ValueTask"/> representing the asynchronous operation.</returns>
    ValueTask DeliveredAsync(Player player, CashShopProduct product) => ValueTask.CompletedTask;
}
