using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.Views.Inventory;

/// <summary>
/// The view which shows an upgraded item.
/// </summary>
public interface IItemUpgradedPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the upgraded item.
    /// </summary>
    /// <param name="item">The item.</param>
    ValueTask ItemUpgradedAsync(Item item);
}
