using System.ComponentModel;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.Talismans;
using RENVOLOR.GameLogic.Views.Inventory;

namespace RENVOLOR.GameLogic.PlayerActions.Items;

/// <summary>
/// Action to use (consume) an item of the inventory: the <see cref="IItemConsumingPlugIn"/>s may cancel it, the stat
/// item of the <see cref="TalismanPlugIn"/> is used up, and the <see cref="IItemConsumedPlugIn"/>s are told of it.
/// </summary>
public class ItemConsumeAction
{
    /// <summary>
    /// Uses the item of the inventory at the given slot.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="slot">The inventory slot of the item.</param>
    /// <returns>The task.</returns>
    public async ValueTask ConsumeItemAsync(Player player, byte slot)
    {
        if (player.Inventory?.GetItem(slot) is not { } item)
        {
            return;
        }

        var eventArgs = new CancelEventArgs();
        player.GameContext.PlugInManager.GetPlugInPoint<IItemConsumingPlugIn>()?.ItemConsuming(player, item, null!, eventArgs);
        if (eventArgs.Cancel)
        {
            return;
        }

        var (handled, success) = await TalismanPlugIn.TryConsumeStatItemAsync(player, item).ConfigureAwait(false);
        if (!handled)
        {
            await player.ShowBlueMessageAsync("The item can't be used.").ConfigureAwait(false);
        }

        if (!success)
        {
            return;
        }

        await player.InvokeViewPlugInAsync<IItemDurabilityChangedPlugIn>(view => view.ItemDurabilityChangedAsync(item, true)).ConfigureAwait(false);
        player.GameContext.PlugInManager.GetPlugInPoint<IItemConsumedPlugIn>()?.ItemConsumed(player, item, null!);
        await TalismanPlugIn.RefreshAsync(player).ConfigureAwait(false);
    }
}
