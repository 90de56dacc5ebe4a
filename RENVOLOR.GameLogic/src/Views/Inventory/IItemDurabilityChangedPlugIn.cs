using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.Views.Inventory;

/// <summary>
/// The view which shows the changed durability of an item.
/// </summary>
public interface IItemDurabilityChangedPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the durability of the item.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="showDurability">Whether the client shows the durability change.</param>
    ValueTask ItemDurabilityChangedAsync(Item item, bool showDurability);
}
