using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.Web.ItemEditor;

/// <summary>
/// Places items in the grid of an item storage: each item covers the cells of its definition's width and height,
/// starting at its slot; items must not overlap and must stay inside the grid.
/// </summary>
public class InventoryPlacementService
{
    private readonly byte _firstSlot;
    private readonly int _rows;

    /// <summary>
    /// Initializes a new instance of the <see cref="InventoryPlacementService"/> class.
    /// </summary>
    /// <param name="storageType">The type of the storage.</param>
    /// <param name="numberOfExtensions">The number of inventory extensions; only used for the inventory.</param>
    public InventoryPlacementService(StorageType storageType, int numberOfExtensions)
    {
        (this._firstSlot, this._rows) = GridOf(storageType, numberOfExtensions);
    }

    /// <summary>
    /// Gets the first slot and the number of rows of the grid of a storage type.
    /// </summary>
    /// <param name="storageType">The storage type.</param>
    /// <param name="numberOfExtensions">The number of inventory extensions.</param>
    /// <returns>The first slot and the number of rows.</returns>
    public static (byte FirstSlot, int Rows) GridOf(StorageType storageType, int numberOfExtensions = 0) => storageType switch
    {
        StorageType.Inventory => (InventoryConstants.EquippableSlotsCount, InventoryConstants.InventoryRows + (numberOfExtensions * InventoryConstants.RowsOfOneExtension)),
        StorageType.Stall => (InventoryConstants.FirstStoreItemSlotIndex, InventoryConstants.StoreSize / InventoryConstants.RowSize),
        _ => (0, InventoryConstants.WarehouseRows),
    };

    /// <summary>
    /// Finds the first slot, row by row, where the item fits beside the other items.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="items">The items of the storage; the item itself is ignored.</param>
    /// <returns>The slot, or <c>null</c> when the item fits nowhere.</returns>
    public byte? FindFreeSlot(Item item, IEnumerable<Item> items)
    {
        var others = items.ToList();
        for (var slot = this._firstSlot; slot < this._firstSlot + (this._rows * InventoryConstants.RowSize); slot++)
        {
            if (this.CanMoveItem(item, slot, others, this._firstSlot, this._rows))
            {
                return slot;
            }
        }

        return null;
    }

    /// <summary>
    /// Determines whether the item fits at the target slot.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="targetSlot">The target slot, the top left cell of the item.</param>
    /// <param name="items">The items of the storage; the item itself is ignored.</param>
    /// <param name="firstSlot">The first slot of the grid.</param>
    /// <param name="rows">The number of rows of the grid.</param>
    /// <returns><c>true</c>, if the item fits there.</returns>
    public bool CanMoveItem(Item item, byte targetSlot, IEnumerable<Item> items, int firstSlot, int rows)
    {
        var (width, height) = SizeOf(item);
        var cell = targetSlot - firstSlot;
        var column = cell % InventoryConstants.RowSize;
        var row = cell / InventoryConstants.RowSize;
        if (cell < 0 || column + width > InventoryConstants.RowSize || row + height > rows)
        {
            return false;
        }

        foreach (var other in items)
        {
            if (ReferenceEquals(other, item))
            {
                continue;
            }

            var otherCell = other.ItemSlot - firstSlot;
            var (otherWidth, otherHeight) = SizeOf(other);
            var otherColumn = otherCell % InventoryConstants.RowSize;
            var otherRow = otherCell / InventoryConstants.RowSize;
            if (otherCell >= 0
                && column < otherColumn + otherWidth && otherColumn < column + width
                && row < otherRow + otherHeight && otherRow < row + height)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Moves the item to the target slot, if it fits there.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="targetSlot">The target slot.</param>
    /// <param name="items">The items of the storage.</param>
    /// <param name="firstSlot">The first slot of the grid.</param>
    /// <param name="rows">The number of rows of the grid.</param>
    /// <returns><c>true</c>, if the item was moved.</returns>
    public bool TryMoveItem(Item item, byte targetSlot, IEnumerable<Item> items, int firstSlot, int rows)
    {
        if (!this.CanMoveItem(item, targetSlot, items, firstSlot, rows))
        {
            return false;
        }

        item.ItemSlot = targetSlot;
        return true;
    }

    /// <summary>
    /// Gets the width and height of an item in cells.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>The width and height; at least one cell each.</returns>
    public static (int Width, int Height) SizeOf(Item item) =>
        (Math.Max((int)(item.Definition?.Width ?? 1), 1), Math.Max((int)(item.Definition?.Height ?? 1), 1));
}
