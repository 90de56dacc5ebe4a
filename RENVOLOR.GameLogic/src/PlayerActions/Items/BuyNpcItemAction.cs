using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.PlugIns.Talismans;
using RENVOLOR.GameLogic.Views.Inventory;

namespace RENVOLOR.GameLogic.PlayerActions.Items;

/// <summary>
/// Action to buy an item of the store of the merchant whose dialog the player has opened
/// (<see cref="DataModel.Configuration.MonsterDefinition.MerchantStore"/>). The <see cref="INpcItemPurchasePlugIn"/>s may
/// replace the item and its price or refuse the purchase; else the price is the one of the <see cref="ItemPriceCalculator"/>.
/// The item goes into the inventory when it has room and the money is enough.
/// </summary>
public class BuyNpcItemAction
{
    /// <summary>
    /// Buys the item of the merchant's store at the given slot.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="storeSlot">The slot of the item in the merchant's store.</param>
    /// <returns>The task.</returns>
    public async ValueTask BuyItemAsync(Player player, byte storeSlot)
    {
        if (player.OpenedNpc is not { } merchant
            || merchant.Definition.MerchantStore?.Items.FirstOrDefault(i => i.ItemSlot == storeSlot) is not { } storeItem
            || player.Inventory is not { } inventory)
        {
            return;
        }

        var eventArgs = new NpcItemPurchaseArgs(storeItem);
        var purchase = player.GameContext.PlugInManager.GetPlugInPoint<INpcItemPurchasePlugIn>();
        if (purchase is not null)
        {
            await purchase.BeforePurchaseAsync(player, merchant, eventArgs).ConfigureAwait(false);
        }

        if (eventArgs.Cancel)
        {
            return;
        }

        var source = eventArgs.ReplacementItem ?? storeItem;
        var price = eventArgs.Price ?? new ItemPriceCalculator().CalculateFinalBuyingPrice(storeItem);
        if (inventory.CheckInvSpace(source) is null)
        {
            await player.ShowBlueMessageAsync("The inventory has no room for the item.").ConfigureAwait(false);
            return;
        }

        if (price > int.MaxValue || !player.TryRemoveMoney((int)price))
        {
            await player.ShowBlueMessageAsync($"Not enough money: the item costs {price}.").ConfigureAwait(false);
            return;
        }

        // The store's item stays in the store; the player gets a copy of its own.
        var copy = new TemporaryItem();
        copy.AssignValues(source);
        var item = copy.MakePersistent(player.PersistenceContext);
        if (!await inventory.AddItemAsync(item).ConfigureAwait(false))
        {
            player.TryAddMoney((int)price);
            await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
            return;
        }

        await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(view => view.ItemAppearAsync(item)).ConfigureAwait(false);
        await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(view => view.UpdateMoneyAsync()).ConfigureAwait(false);
        if (purchase is not null)
        {
            await purchase.AfterPurchaseAsync(player, merchant, eventArgs, item).ConfigureAwait(false);
        }

        player.GameContext.PlugInManager.GetPlugInPoint<IItemBoughtFromMerchantPlugIn>()?.ItemBought(player, item, storeItem, merchant);
        ActivityLogPlugIn.Get(player.GameContext)?.RecordNpcBuy(player, item, merchant.Definition.Designation.ToString() ?? string.Empty, price);
        await TalismanPlugIn.RefreshAsync(player).ConfigureAwait(false);
    }
}
