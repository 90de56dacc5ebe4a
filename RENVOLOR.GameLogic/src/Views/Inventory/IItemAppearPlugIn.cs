using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.Views.Inventory;

/// <summary>
/// The view which shows an item which appeared in the inventory.
/// </summary>
public interface IItemAppearPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the new item.
    /// </summary>
    /// <param name="newItem">The new item.</param>
    ValueTask ItemAppearAsync(Item newItem);
}
