namespace RENVOLOR.GameLogic.PlugIns;

using System;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;

/// <summary>
/// Holds an item of a player apart from the inventory: the item sits in a storage of
/// its own until it's given back to the inventory or handed over to the character.
/// </summary>
public static class HeldItems
{
    /// <summary>What happened to a giving.</summary>
    public enum GiveResult
    {
        /// <summary>Handed to the character; the storage is deleted once it has no items left.</summary>
        Given,

        /// <summary>The inventory has no free cell; the item stays held.</summary>
        NoRoom,

        /// <summary>The item is no longer held: the storage is gone or empty.</summary>
        Gone,

        /// <summary>Not possible now (no inventory, no storage id, storage not readable, save failed); the item stays held.</summary>
        Failed,
    }

    /// <summary>
    /// Holds an item of the inventory of the player: takes it off the cell where it
    /// is and puts it in a new storage. The item is identified, not located: whatever
    /// cell holds it right now gets emptied.
    /// </summary>
    /// <param name="player">The character that keeps the item. Has to be in the game.</param>
    /// <param name="item">The item to hold. Has to be of the inventory of the player.</param>
    /// <returns>
    /// What was held and the storage that keeps it, or <see langword="null"/> when the
    /// inventory can't be reached. Later calls — to give back or hand over the item —
    /// take the returned <see cref="Held"/>.
    /// </returns>
    public static async ValueTask<Held?> HoldAsync(Player player, Item item)
    {
        ArgumentNullException.ThrowIfNull(player);
        ArgumentNullException.ThrowIfNull(item);
        var inventory = player.Inventory;
        if (inventory is null)
        {
            return null;
        }

        var storage = player.PersistenceContext.CreateNew<ItemStorage>();
        // The cell is read before the removal, because the removal and the reset below leave the
        // item without it. The view is told of this cell, and ReleaseAsync puts the item back
        // there.
        var slot = item.ItemSlot;
        await inventory.RemoveItemAsync(item).ConfigureAwait(false);
        // While the item is held its cell is 0. GiveAsync picks a fresh cell with CheckInvSpace,
        // so this value is never used for a placement.
        item.ItemSlot = 0;
        storage.Items.Add(item);
        await player
            .InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(slot))
            .ConfigureAwait(false);
        // A storage that isn't IIdentifiable gets Guid.Empty here. GiveAsync answers Failed for
        // that id without reading anything.
        return new Held((storage as RENVOLOR.Persistence.IIdentifiable)?.Id ?? Guid.Empty, storage, item, slot);
    }

    /// <summary>
    /// Gives back a held item: takes it out of its storage, deletes the storage and puts
    /// the item back in the cell it was taken from. Doesn't save the character.
    /// </summary>
    /// <param name="player">The character that keeps the item. Has to be in the game.</param>
    /// <param name="held">The item to give back and the storage that keeps it.</param>
    public static async ValueTask ReleaseAsync(Player player, Held held)
    {
        ArgumentNullException.ThrowIfNull(player);
        ArgumentNullException.ThrowIfNull(held);
        var inventory = player.Inventory;
        if (inventory is null)
        {
            return;
        }

        // Order: the item leaves the storage and goes back to its old cell, and only then is the
        // storage deleted. The view hears of it only when AddItemAsync reports true.
        held.Storage.Items.Remove(held.Item);
        if (await inventory.AddItemAsync(held.Slot, held.Item).ConfigureAwait(false))
        {
            await player.PersistenceContext.DeleteAsync(held.Storage).ConfigureAwait(false);
            await player
                .InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(held.Item))
                .ConfigureAwait(false);
        }
        else
        {
            // The old cell didn't take the item: it goes back to the storage and stays held.
            held.Storage.Items.Add(held.Item);
        }
    }

    /// <summary>
    /// Gives a held item to its character: takes the first item out of its storage and
    /// puts it in the first free place of the inventory. The character is saved, and
    /// only then is the emptied storage deleted.
    /// </summary>
    /// <param name="player">The character that keeps the item. Has to be in the game.</param>
    /// <param name="storageId">The storage that keeps the held item: its <see cref="Held.Id"/>.</param>
    /// <returns>What happened to the item.</returns>
    public static async ValueTask<GiveResult> GiveAsync(Player player, Guid storageId)
    {
        ArgumentNullException.ThrowIfNull(player);
        var inventory = player.Inventory;
        // Guid.Empty is the id HoldAsync gives a storage without an id, so it is turned away
        // before any read.
        if (inventory is null || storageId == Guid.Empty)
        {
            return GiveResult.Failed;
        }

        ItemStorage? storage;
        try
        {
            // No caller token cuts this read short. Any exception from it becomes Failed, and the
            // storage is left untouched.
            storage = await player.PersistenceContext
                .GetByIdAsync<ItemStorage>(storageId, CancellationToken.None)
                .ConfigureAwait(false);
        }
        catch (Exception e)
        {
            player.Logger.LogError(
                e,
                "Held items: the storage {StorageId} couldn't be read.",
                storageId);

            return GiveResult.Failed;
        }

        // Only the first item is given. Any others stay, and they keep the storage alive, because
        // it is deleted only when Items is empty.
        var item = storage?.Items.FirstOrDefault();
        if (storage is null || item is null)
        {
            // The storage is gone or empty: there's nothing left to give.
            return GiveResult.Gone;
        }

        // Null means there is no free cell. Nothing has changed yet, so NoRoom leaves the storage
        // as it was.
        var slot = inventory.CheckInvSpace(item);
        if (slot is null)
        {
            return GiveResult.NoRoom;
        }

        // The item leaves the storage before it enters the bag, so it is in one place only when
        // the character is saved.
        storage.Items.Remove(item);
        if (!await inventory.AddItemAsync(slot.Value, item).ConfigureAwait(false))
        {
            // The inventory didn't take the item: it goes back to the storage and stays held.
            storage.Items.Add(item);
            return GiveResult.NoRoom;
        }

        // The save runs while the storage still exists. On failure the steps below restore the
        // held state exactly.
        if (!await player.SaveProgressAsync().ConfigureAwait(false))
        {
            // The character couldn't be saved: the item is taken out of the inventory
            // again and goes back to the storage, so it isn't in the bag and in the
            // storage at once.
            await inventory.RemoveItemAsync(item).ConfigureAwait(false);
            // This is the same reset as in HoldAsync, so the item back in the storage carries no
            // cell of the bag.
            item.ItemSlot = 0;
            storage.Items.Add(item);
            player.Logger.LogError(
                "Held items: the item of storage {StorageId} couldn't be saved into the bag of {Name}; it stays held.",
                storageId,
                player.Name);

            return GiveResult.Failed;
        }

        // The storage is deleted only after the character was saved.
        if (storage.Items.Count == 0)
        {
            // A storage that still has items after this one was given stays, so later calls can
            // give them.
            await player.PersistenceContext.DeleteAsync(storage).ConfigureAwait(false);
        }

        // The view is told only after a successful save, so a Failed result never shows the item
        // in the bag.
        await player
            .InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item))
            .ConfigureAwait(false);

        return GiveResult.Given;
    }

    /// <summary>
    /// A held item: the storage where the item is kept while it's held, the item and the
    /// cell it was taken from. The <see cref="Id"/> is what identifies the storage to
    /// give the item later.
    /// </summary>
    public sealed record Held(Guid Id, ItemStorage Storage, Item Item, byte Slot);
}
