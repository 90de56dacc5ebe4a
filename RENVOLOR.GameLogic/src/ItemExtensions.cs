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
    /// Gets or sets the hook which gives the stack limit of an item, e.g. from a stack configuration; <c>null</c> from
    /// the hook, or no hook, means no limit is set for the item.
    /// </summary>
    public static Func<Item, int?>? StackLimit { get; set; }

    /// <summary>
    /// Gets how many pieces of the item one slot holds: the limit of <see cref="StackLimit"/> when it sets one,
    /// else the durability of the definition of a stackable item, else 1.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>The maximum stack size.</returns>
    public static int GetMaximumStackSize(this Item item) =>
        StackLimit?.Invoke(item) ?? (item.IsStackable() ? item.Definition!.Durability : 1);

    /// <summary>
    /// Determines whether the item is ancient, i.e. it belongs to an ancient set.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns><c>true</c> if the item is ancient.</returns>
    public static bool IsAncient(this Item item) => item.ItemSetGroups.Any(set => set.AncientSetDiscriminator != 0);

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

    /// <summary>
    /// Gets the maximum durability of one piece of the item: 1 for a stackable item; otherwise the durability of its
    /// definition, raised by its level and by 20 for an ancient item, at most 255.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>The maximum durability of one piece.</returns>
    public static byte GetMaximumDurabilityOfOnePiece(this Item item)
    {
        if (item.IsStackable())
        {
            return 1;
        }

        if (item.Definition is not { Durability: > 0 } definition)
        {
            return 0;
        }

        var result = definition.Durability + (item.Level < 5 ? item.Level : (2 * item.Level) - 4);
        if (item.ItemSetGroups.Any(set => set.AncientSetDiscriminator != 0))
        {
            result += 20;
        }

        return (byte)Math.Min(byte.MaxValue, result);
    }
}
