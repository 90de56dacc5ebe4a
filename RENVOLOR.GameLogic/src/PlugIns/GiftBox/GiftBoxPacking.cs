using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Administration;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

/// <summary>
/// Dry-runs a letter's reward against a scratch inventory carrying the character's
/// existing items at their real slot indexes, so it is known in advance whether the
/// reward fits the bag. Invalid reward specifications are rejected, and a refused
/// placement reports the whole reward as not fitting.
/// </summary>
public static class GiftBoxPacking
{
    /// <summary>
    /// The items are copied into a new list, so placements during the dry run never add to the
    /// caller's collection.
    /// </summary>
    private sealed class ScratchStorage : ItemStorage
    {
        public ScratchStorage(IEnumerable<Item> items)
        {
            this.Items = items.ToList();
        }
    }

    private sealed class ScratchInventory : Storage
    {
        /// <summary>
        /// The base part is sized for zero extensions, and one extension storage is added per
        /// unlocked extension. Extension n starts at FirstExtensionItemSlotIndex + n ×
        /// RowsOfOneExtension × RowSize, so the extensions never overlap.
        /// </summary>
        public ScratchInventory(ItemStorage storage, int extensions)
            : base(InventoryConstants.GetInventorySize(0) - InventoryConstants.EquippableSlotsCount, 0, InventoryConstants.EquippableSlotsCount, storage)
        {
            this.Extensions = Enumerable.Range(0, extensions)
                .Select(index => new Storage(
                    InventoryConstants.RowsOfOneExtension * InventoryConstants.RowSize,
                    InventoryConstants.FirstExtensionItemSlotIndex + (index * InventoryConstants.RowsOfOneExtension * InventoryConstants.RowSize),
                    InventoryConstants.FirstExtensionItemSlotIndex + (index * InventoryConstants.RowsOfOneExtension * InventoryConstants.RowSize),
                    storage))
                .ToArray();
        }
    }

    /// <summary>
    /// Plans the reward's placement. Returns <see cref="GiftBoxPackingStatus.Ready"/>
    /// with the simulated temporary items (distinct per instance) when the whole
    /// reward fits, <see cref="GiftBoxPackingStatus.BagFull"/> when any instance has
    /// no space, <see cref="GiftBoxPackingStatus.InvalidInventory"/> when the current
    /// inventory cannot be simulated, or <see cref="GiftBoxPackingStatus.InvalidReward"/>
    /// when the reward names a definition that does not exist or a specification the
    /// definition cannot carry.
    /// </summary>
    public static async ValueTask<(GiftBoxPackingStatus Status, IReadOnlyList<TemporaryItem> Planned)> PlanAsync(
        GameConfiguration configuration,
        IEnumerable<Item> existingItems,
        int extensions,
        GiftCodeReward reward)
    {
        ArgumentNullException.ThrowIfNull(configuration);
        ArgumentNullException.ThrowIfNull(existingItems);
        ArgumentNullException.ThrowIfNull(reward);

        // Extension counts from 0 through MaximumNumberOfExtensions are accepted. Anything else
        // cannot be simulated.
        if (extensions < 0 || extensions > InventoryConstants.MaximumNumberOfExtensions)
        {
            return (GiftBoxPackingStatus.InvalidInventory, []);
        }

        // Only items below the store slots are carried into the scratch storage. An
        // item without a usable definition, or on a slot the character's current
        // extension level cannot reach, makes the inventory unreadable.
        Item[] carried = existingItems
            .Where(item => item.ItemSlot < InventoryConstants.FirstStoreItemSlotIndex)
            .ToArray();
        if (carried.Any(item =>
                item.Definition is null ||
                item.Definition.Width < 1 ||
                item.Definition.Height < 1 ||
                item.ItemSlot >= InventoryConstants.GetInventorySize(extensions)))
        {
            return (GiftBoxPackingStatus.InvalidInventory, []);
        }

        // Copies are placed instead of the real items, so the simulation can never move a
        // persisted item.
        TemporaryItem[] carriedItems = carried
            .Select(item => new TemporaryItem { Definition = item.Definition!, ItemSlot = item.ItemSlot })
            .ToArray();
        // Slots are captured before the storage is built, so the check below can detect any
        // repositioning.
        byte[] originalSlots = carriedItems.Select(item => item.ItemSlot).ToArray();

        ScratchInventory inventory;
        try
        {
            inventory = new ScratchInventory(new ScratchStorage(carriedItems), extensions);
        }
        catch (ArgumentException)
        {
            // The storage rejected the persisted items (for example overlapping
            // rectangles), so it can never be promised that the reward fits.
            return (GiftBoxPackingStatus.InvalidInventory, []);
        }

        // The planner only simulates; an existing item that was repositioned while
        // building the scratch inventory rejects the whole dry run as an unreadable
        // current inventory, never as a full bag.
        if (carriedItems.Where((item, index) => item.ItemSlot != originalSlots[index]).Any())
        {
            return (GiftBoxPackingStatus.InvalidInventory, []);
        }

        // Limits: at most 50 entries, each count from 1 to 50, and at most 50 units in total. For
        // example, three entries of 20 give 60 and are rejected. This is checked before any
        // placement, so no partial plan exists.
        if (reward.Items is null ||
            reward.Items.Count > 50 ||
            reward.Items.Any(item => item is null || item.Count < 1 || item.Count > 50) ||
            reward.Items.Sum(item => item.Count) > 50)
        {
            return (GiftBoxPackingStatus.InvalidReward, []);
        }

        List<TemporaryItem> planned = [];
        foreach (GiftCodeItem entry in reward.Items)
        {
            // The first definition with a matching group and number is used.
            ItemDefinition? definition = configuration.Items.FirstOrDefault(item => item.Group == entry.Group && item.Number == entry.Number);
            ItemSpecification specification = new((byte)entry.Group, entry.Number, entry.Level, entry.Skill, entry.Luck, entry.OptionLevel, entry.ExcellentOptions, 0, 1);
            if (definition is null || definition.Width < 1 || definition.Height < 1 || !GameMasterItemFactory.IsValid(definition, specification))
            {
                return (GiftBoxPackingStatus.InvalidReward, []);
            }

            int maxDurability;
            // Every unit is placed on its own, so a count of 3 places three probes even for a
            // stackable item. Later units see the space taken by earlier ones.
            for (int i = 0; i < entry.Count; i++)
            {
                TemporaryItem probe = GameMasterItemFactory.CreateItem(definition, specification);
                // For a stackable item, the maximum is the definition's durability, but never less
                // than 1.
                maxDurability = probe.IsStackable() ? Math.Max(1, (int)definition.Durability) : probe.GetMaximumDurabilityOfOnePiece();
                if (entry.Durability > maxDurability)
                {
                    return (GiftBoxPackingStatus.InvalidReward, []);
                }

                // A requested durability of 0 means the maximum.
                probe.Durability = entry.Durability == 0 ? maxDurability : entry.Durability;
                // The first unit that finds no space rejects the whole reward, and the planned
                // items are discarded.
                if (inventory.CheckInvSpace(probe) is not { } slot || !await inventory.AddItemAsync(slot, probe).ConfigureAwait(false))
                {
                    return (GiftBoxPackingStatus.BagFull, []);
                }

                planned.Add(probe);
            }
        }

        return (GiftBoxPackingStatus.Ready, planned);
    }
}
