namespace RENVOLOR.GameLogic.Views.Inventory;

/// <summary>
/// The view which removes an item from the inventory.
/// </summary>
public interface IItemRemovedPlugIn : IViewPlugIn
{
    /// <summary>
    /// Removes the item of the slot.
    /// </summary>
    /// <param name="inventorySlot">The slot of the removed item.</param>
    ValueTask RemoveItemAsync(byte inventorySlot);
}
