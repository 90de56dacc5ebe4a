using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.PlugIns.Talismans;
using RENVOLOR.GameLogic.Views.Inventory;

namespace RENVOLOR.GameLogic.PlayerActions.Items;

/// <summary>
/// Action to sell an item of the inventory to the merchant whose dialog the player has opened, for the price which
/// the <see cref="ItemPriceCalculator"/> gives; the <see cref="IItemSoldToMerchantPlugIn"/>s are told of it.
/// </summary>
public class SellItemToNpcAction
{
    /// <summary>
    /// Sells the item of the inventory at the given slot.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="slot">The inventory slot of the item.</param>
    /// <returns>The task.</returns>
    public async ValueTask SellItemAsync(Player player, byte slot)
    {
        if (player.OpenedNpc is not { Definition.MerchantStore: not null } merchant
            || player.Inventory is not { } inventory
            || inventory.GetItem(slot) is not { } item)
        {
            return;
        }

        var price = new ItemPriceCalculator().CalculateFinalBuyingPrice(item);
        if (price > int.MaxValue || !player.TryAddMoney((int)price))
        {
            await player.ShowBlueMessageAsync("The money would exceed its maximum.").ConfigureAwait(false);
            return;
        }

        await inventory.RemoveItemAsync(item).ConfigureAwait(false);
        await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(view => view.RemoveItemAsync(slot)).ConfigureAwait(false);
        await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(view => view.UpdateMoneyAsync()).ConfigureAwait(false);
        player.GameContext.PlugInManager.GetPlugInPoint<IItemSoldToMerchantPlugIn>()?.ItemSold(player, item, merchant);
        ActivityLogPlugIn.Get(player.GameContext)?.RecordNpcSell(player, item, merchant.Definition.Designation.ToString() ?? string.Empty, price);
        await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
        await TalismanPlugIn.RefreshAsync(player).ConfigureAwait(false);
    }
}
