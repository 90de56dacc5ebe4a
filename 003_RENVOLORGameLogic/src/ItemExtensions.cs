using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Extensions for items.
/// </summary>
public static class ItemExtensions
{
    /// <summary>
    /// Determines whether the item is stackable: an item which can't be worn, whose definition allows more than one piece
    /// in one slot. The durability of a stackable item is the number of its pieces.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns><c>true</c> if the item is stackable.</returns>
    public static bool IsStackable(this Item item) => item.Definition is { Durability: > 1, ItemSlot: null };

    /// <summary>
    /// Determines whether the item can be worn, i.e. its definition names an equipment slot.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns><c>true</c> if the item can be worn.</returns>
    public static bool IsWearable(this Item item) => item.Definition?.ItemSlot is not null;

    /// <summary>
    /// Gets the serial of the item, which identifies it across moves and trades; an item without one gets a new serial.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>The serial.</returns>
    public static Guid EnsureSerial(this Item item) => item.Serial ??= Guid.NewGuid();
}
