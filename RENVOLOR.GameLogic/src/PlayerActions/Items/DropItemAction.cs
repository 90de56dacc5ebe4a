using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.PlugIns.Talismans;
using RENVOLOR.GameLogic.Views.Inventory;

namespace RENVOLOR.GameLogic.PlayerActions.Items;

/// <summary>
/// Action to drop an item of the inventory to the ground at the player's position. An <see cref="IItemDropPlugIn"/> may
/// handle the drop (e.g. an item box which opens); else the item lies on the ground for anyone to pick up.
/// </summary>
public class DropItemAction
{
    /// <summary>
    /// Drops the item of the inventory at the given slot.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="slot">The inventory slot of the item.</param>
    /// <returns>The task.</returns>
    public async ValueTask DropItemAsync(Player player, byte slot)
    {
        if (await ArenaRules.RefuseAsync(player, ArenaRules.Action.Drop).ConfigureAwait(false)) return;
        if (player.CurrentMap is not { } map || player.Inventory is not { } inventory || inventory.GetItem(slot) is not { } item)
        {
            return;
        }

        var eventArgs = new IItemDropPlugIn.ItemDropArguments();
        if (player.GameContext.PlugInManager.GetPlugInPoint<IItemDropPlugIn>() is { } dropPlugIn)
        {
            await dropPlugIn.HandleItemDropAsync(player, item, player.Position, eventArgs).ConfigureAwait(false);
        }

        if (!eventArgs.WasHandled)
        {
            // The ground holds a copy outside the player's persistence context; the one who picks it up makes it its own.
            var dropped = new TemporaryItem();
            dropped.AssignValues(item);
            await inventory.RemoveItemAsync(item).ConfigureAwait(false);
            await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
            await map.AddAsync(new DroppedItem(dropped, player.Position, map, player)).ConfigureAwait(false);
            eventArgs.Success = true;
        }

        if (!eventArgs.Success)
        {
            return;
        }

        await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(view => view.RemoveItemAsync(slot)).ConfigureAwait(false);
        ActivityLogPlugIn.Get(player.GameContext)?.RecordDrop(player, item, map.Definition.Name.ToString() ?? string.Empty);
        await TalismanPlugIn.RefreshAsync(player).ConfigureAwait(false);
    }
}
