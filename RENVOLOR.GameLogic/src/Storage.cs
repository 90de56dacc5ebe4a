using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// A storage of items over a range of slots of a persistent <see cref="DataModel.Entities.ItemStorage"/>.
/// The first slots (up to the item slot start) hold one item each, e.g. the equipped items; from the item slot
/// start on, the slots form a grid with rows of <see cref="InventoryConstants.RowSize"/> slots, where an item
/// covers as many slots as its definition is wide and high.
/// </summary>
public class Storage : IStorage
{
    private readonly int size;

    private readonly int firstSlotOffset;

    private readonly int itemSlotStart;

    /// <summary>
    /// Initializes a new instance of the <see cref="Storage"/> class.
    /// </summary>
    /// <param name="size">The number of slots of the grid.</param>
    /// <param name="firstSlotOffset">The first slot of the storage, before the grid.</param>
    /// <param name="itemSlotStart">The first slot of the grid.</param>
    /// <param name="storage">The persistent item storage.</param>
    public Storage(int size, int firstSlotOffset, int itemSlotStart, ItemStorage storage)
    {
        this.size = size;
        this.firstSlotOffset = firstSlotOffset;
        this.itemSlotStart = itemSlotStart;
        this.ItemStorage = storage;
    }

    /// <inheritdoc />
    public event Func<Item, ValueTask>? ItemAdded;

    /// <inheritdoc />
    public event Func<Item, ValueTask>? ItemRemoved;

    /// <inheritdoc />
    public ItemStorage ItemStorage { get; }

    /// <summary>
    /// Gets or sets the storages which extend this one over further slots, e.g. the inventory extensions:
    /// an item which finds no space here is placed into the first extension with space.
    /// </summary>
    protected IReadOnlyList<Storage> Extensions { get; set; } = [];

    /// <inheritdoc />
    public IEnumerable<Item> Items => this.ItemStorage.Items.Where(i => this.IsInStorage(i.ItemSlot));

    /// <inheritdoc />
    public IEnumerable<byte> FreeSlots
    {
        get
        {
            var occupied = this.GetOccupiedSlots();
            for (var slot = this.itemSlotStart; slot < this.itemSlotStart + this.size; slot++)
            {
                if (!occupied.Contains(slot))
                {
                    yield return (byte)slot;
                }
            }
        }
    }

    /// <inheritdoc />
    public Item? GetItem(byte inventorySlot) => this.Items.FirstOrDefault(i => i.ItemSlot == inventorySlot);

    /// <inheritdoc />
    public byte? CheckInvSpace(Item item)
    {
        var occupied = this.GetOccupiedSlots();
        for (var slot = this.itemSlotStart; slot < this.itemSlotStart + this.size; slot++)
        {
            if (this.Fits(item, slot, occupied))
            {
                return (byte)slot;
            }
        }

        return this.Extensions.Select(extension => extension.CheckInvSpace(item)).FirstOrDefault(slot => slot is not null);
    }

    /// <inheritdoc />
    public virtual async ValueTask<bool> AddItemAsync(byte slot, Item item)
    {
        if (!this.IsInStorage(slot) && this.Extensions.FirstOrDefault(extension => extension.IsInStorage(slot)) is { } extensionOfSlot)
        {
            return await extensionOfSlot.AddItemAsync(slot, item).ConfigureAwait(false);
        }

        if (!this.IsInStorage(slot) || !this.Fits(item, slot, this.GetOccupiedSlots(item)))
        {
            return false;
        }

        item.ItemSlot = slot;
        if (!this.ItemStorage.Items.Contains(item))
        {
            this.ItemStorage.Items.Add(item);
        }

        if (this.ItemAdded is { } added)
        {
            await added(item).ConfigureAwait(false);
        }

        return true;
    }

    /// <summary>
    /// Adds an item at its own slot without checking for space, e.g. an item which another context already placed
    /// into the persistent storage.
    /// </summary>
    /// <param name="item">The item.</param>
    public void AddItem(Item item)
    {
        if (!this.ItemStorage.Items.Contains(item))
        {
            this.ItemStorage.Items.Add(item);
        }
    }

    /// <inheritdoc />
    public async ValueTask<bool> AddItemAsync(Item item)
    {
        return this.CheckInvSpace(item) is { } slot && await this.AddItemAsync(slot, item).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public virtual async ValueTask RemoveItemAsync(Item item)
    {
        if (this.ItemStorage.Items.Remove(item) && this.ItemRemoved is { } removed)
        {
            await removed(item).ConfigureAwait(false);
        }
    }

    /// <inheritdoc />
    public async ValueTask ClearAsync()
    {
        foreach (var item in this.Items.ToList())
        {
            await this.RemoveItemAsync(item).ConfigureAwait(false);
        }
    }

    private bool IsInStorage(int slot) => slot >= this.firstSlotOffset && slot < this.itemSlotStart + this.size;

    private HashSet<int> GetOccupiedSlots(Item? except = null)
    {
        var occupied = new HashSet<int>();
        foreach (var item in this.Items)
        {
            if (item == except)
            {
                continue;
            }

            foreach (var slot in this.GetCoveredSlots(item, item.ItemSlot))
            {
                occupied.Add(slot);
            }
        }

        return occupied;
    }

    private IEnumerable<int> GetCoveredSlots(Item item, int slot)
    {
        if (slot < this.itemSlotStart)
        {
            yield return slot;
            yield break;
        }

        var width = Math.Max(1, (int)(item.Definition?.Width ?? 1));
        var height = Math.Max(1, (int)(item.Definition?.Height ?? 1));
        for (var row = 0; row < height; row++)
        {
            for (var column = 0; column < width; column++)
            {
                yield return slot + (row * InventoryConstants.RowSize) + column;
            }
        }
    }

    private bool Fits(Item item, int slot, HashSet<int> occupied)
    {
        if (slot < this.itemSlotStart)
        {
            return !occupied.Contains(slot);
        }

        var width = Math.Max(1, (int)(item.Definition?.Width ?? 1));
        var height = Math.Max(1, (int)(item.Definition?.Height ?? 1));
        var index = slot - this.itemSlotStart;
        var column = index % InventoryConstants.RowSize;
        var row = index / InventoryConstants.RowSize;
        var rows = (this.size + InventoryConstants.RowSize - 1) / InventoryConstants.RowSize;
        if (column + width > InventoryConstants.RowSize || row + height > rows)
        {
            return false;
        }

        return this.GetCoveredSlots(item, slot).All(s => s < this.itemSlotStart + this.size && !occupied.Contains(s));
    }
}
