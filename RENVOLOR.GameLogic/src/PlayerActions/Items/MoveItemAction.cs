using System.ComponentModel;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.Talismans;

namespace RENVOLOR.GameLogic.PlayerActions.Items;

/// <summary>
/// Action to move an item of the player from a slot of one storage to a slot of the same or another storage.
/// The <see cref="IItemMovingPlugIn"/>s may cancel the move; the <see cref="IItemMovedPlugIn"/>s are told of it afterwards.
/// </summary>
public class MoveItemAction
{
    /// <summary>
    /// Moves the item.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="fromSlot">The slot of the item.</param>
    /// <param name="fromStorage">The storage of the item.</param>
    /// <param name="toSlot">The target slot.</param>
    /// <param name="toStorage">The target storage.</param>
    /// <returns>The task.</returns>
    public async ValueTask MoveItemAsync(Player player, byte fromSlot, Storages fromStorage, byte toSlot, Storages toStorage)
    {
        if (GetStorage(player, fromStorage) is not { } source
            || GetStorage(player, toStorage) is not { } target
            || source.GetItem(fromSlot) is not { } item)
        {
            return;
        }

        var eventArgs = new CancelEventArgs();
        player.GameContext.PlugInManager.GetPlugInPoint<IItemMovingPlugIn>()?.ItemMoving(player, item, toStorage, toSlot, eventArgs);
        if (eventArgs.Cancel)
        {
            return;
        }

        if (source == target)
        {
            if (!await target.AddItemAsync(toSlot, item).ConfigureAwait(false))
            {
                return;
            }
        }
        else
        {
            await source.RemoveItemAsync(item).ConfigureAwait(false);
            if (!await target.AddItemAsync(toSlot, item).ConfigureAwait(false))
            {
                await source.AddItemAsync(fromSlot, item).ConfigureAwait(false);
                return;
            }
        }

        if (player.GameContext.PlugInManager.GetPlugInPoint<IItemMovedPlugIn>() is { } moved)
        {
            await moved.ItemMovedAsync(player, item).ConfigureAwait(false);
        }

        await TalismanPlugIn.RefreshAsync(player).ConfigureAwait(false);
    }

    private static IStorage? GetStorage(Player player, Storages storage) => storage switch
    {
        Storages.Inventory => player.Inventory,
        Storages.ChaosMachine => player.TemporaryStorage,
        Storages.Vault when !player.IsVaultLocked => player.Vault,
        Storages.PersonalStore => player.ShopStorage,
        _ => null,
    };
}
