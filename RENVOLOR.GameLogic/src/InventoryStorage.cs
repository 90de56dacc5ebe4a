using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The inventory of a character: the equipped slots, followed by the bag and its extensions.
/// </summary>
public sealed class InventoryStorage : Storage, IInventoryStorage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="InventoryStorage"/> class.
    /// </summary>
    /// <param name="character">The character.</param>
    public InventoryStorage(Character character)
        : base(
            InventoryConstants.GetInventorySize(character.InventoryExtensions) - InventoryConstants.EquippableSlotsCount,
            0,
            InventoryConstants.EquippableSlotsCount,
            character.Inventory ?? throw Error.NotInitializedProperty(character, nameof(character.Inventory)))
    {
    }

    /// <inheritdoc />
    public IEnumerable<Item> EquippedItems => this.Items.Where(i => i.ItemSlot <= InventoryConstants.LastEquippableItemSlotIndex);
}
