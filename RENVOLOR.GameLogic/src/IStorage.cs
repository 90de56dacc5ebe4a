using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// A storage of items, e.g. the inventory or the vault.
/// </summary>
public interface IStorage
{
    /// <summary>
    /// Is raised after an item was added.
    /// </summary>
    event Func<Item, ValueTask>? ItemAdded;

    /// <summary>
    /// Is raised after an item was removed.
    /// </summary>
    event Func<Item, ValueTask>? ItemRemoved;

    /// <summary>
    /// Gets the items.
    /// </summary>
    IEnumerable<Item> Items { get; }

    /// <summary>
    /// Gets the free slots of the storage's grid, e.g. those of the inventory's bag.
    /// </summary>
    IEnumerable<byte> FreeSlots { get; }

    /// <summary>
    /// Gets the underlying persistent item storage.
    /// </summary>
    ItemStorage ItemStorage { get; }

    /// <summary>
    /// Gets the item at the slot.
    /// </summary>
    /// <param name="inventorySlot">The slot.</param>
    /// <returns>The item, or <c>null</c>.</returns>
    Item? GetItem(byte inventorySlot);

    /// <summary>
    /// Finds a free slot where the item fits.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>The slot, or <c>null</c> if the item doesn't fit.</returns>
    byte? CheckInvSpace(Item item);

    /// <summary>
    /// Adds the item at the given slot.
    /// </summary>
    /// <param name="slot">The slot.</param>
    /// <param name="item">The item.</param>
    /// <returns><c>true</c> if the item was added.</returns>
    ValueTask<bool> AddItemAsync(byte slot, Item item);

    /// <summary>
    /// Adds the item at the first free slot where it fits.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns><c>true</c> if the item was added.</returns>
    ValueTask<bool> AddItemAsync(Item item);

    /// <summary>
    /// Removes the item.
    /// </summary>
    /// <param name="item">The item.</param>
    ValueTask RemoveItemAsync(Item item);

    /// <summary>
    /// Removes all items.
    /// </summary>
    ValueTask ClearAsync();
}
