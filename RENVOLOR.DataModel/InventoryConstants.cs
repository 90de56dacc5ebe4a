namespace RENVOLOR.DataModel;

/// <summary>
/// The layout of the inventory, the personal store and the vault: which slot numbers hold what.
/// The inventory starts with the equipped items, then the rows of the bag, the rows of the
/// extensions, the personal store and the pentagram.
/// </summary>
public static class InventoryConstants
{
    /// <summary>The slot of the item in the left hand.</summary>
    public const byte LeftHandSlot = 0;

    /// <summary>The slot of the item in the right hand.</summary>
    public const byte RightHandSlot = 1;

    /// <summary>The slot of the helm.</summary>
    public const byte HelmSlot = 2;

    /// <summary>The slot of the armor.</summary>
    public const byte ArmorSlot = 3;

    /// <summary>The slot of the pants.</summary>
    public const byte PantsSlot = 4;

    /// <summary>The slot of the gloves.</summary>
    public const byte GlovesSlot = 5;

    /// <summary>The slot of the boots.</summary>
    public const byte BootsSlot = 6;

    /// <summary>The slot of the wings.</summary>
    public const byte WingsSlot = 7;

    /// <summary>The slot of the pet.</summary>
    public const byte PetSlot = 8;

    /// <summary>The slot of the pendant.</summary>
    public const byte PendantSlot = 9;

    /// <summary>The slot of the first ring.</summary>
    public const byte Ring1Slot = 10;

    /// <summary>The slot of the second ring.</summary>
    public const byte Ring2Slot = 11;

    /// <summary>The number of slots of equipped items; the bag starts behind them.</summary>
    public const byte EquippableSlotsCount = 12;

    /// <summary>The index of the last slot of an equipped item.</summary>
    public const byte LastEquippableItemSlotIndex = EquippableSlotsCount - 1;

    /// <summary>The number of slots in one row of the inventory and the vault.</summary>
    public const byte RowSize = 8;

    /// <summary>The number of rows of the bag without extensions.</summary>
    public const byte InventoryRows = 8;

    /// <summary>The first slot of the inventory extensions.</summary>
    public const byte FirstExtensionItemSlotIndex = EquippableSlotsCount + (InventoryRows * RowSize);

    /// <summary>The number of rows which one inventory extension adds.</summary>
    public const byte RowsOfOneExtension = 4;

    /// <summary>The maximum number of inventory extensions.</summary>
    public const byte MaximumNumberOfExtensions = 4;

    /// <summary>The first slot of the personal store, behind all extensions.</summary>
    public const byte FirstStoreItemSlotIndex = FirstExtensionItemSlotIndex + (MaximumNumberOfExtensions * RowsOfOneExtension * RowSize);

    /// <summary>The number of slots of the personal store.</summary>
    public const byte StoreSize = 4 * RowSize;

    /// <summary>The slot of the pentagram, behind the personal store.</summary>
    public const byte PentagramSlot = FirstStoreItemSlotIndex + StoreSize;

    /// <summary>The number of rows of the vault.</summary>
    public const byte WarehouseRows = 15;

    /// <summary>The number of slots of the vault.</summary>
    public const byte WarehouseSize = WarehouseRows * RowSize;

    /// <summary>
    /// Gets the number of inventory slots, counted from slot 0, for the given number of extensions;
    /// the personal store is not part of it.
    /// </summary>
    /// <param name="numberOfExtensions">The number of inventory extensions.</param>
    /// <returns>The number of inventory slots.</returns>
    public static byte GetInventorySize(int numberOfExtensions)
    {
        return (byte)(FirstExtensionItemSlotIndex + (numberOfExtensions * RowsOfOneExtension * RowSize));
    }
}
