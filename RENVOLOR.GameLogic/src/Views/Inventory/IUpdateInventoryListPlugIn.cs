namespace RENVOLOR.GameLogic.Views.Inventory;

/// <summary>
/// The view which sends the whole inventory.
/// </summary>
public interface IUpdateInventoryListPlugIn : IViewPlugIn
{
    /// <summary>
    /// Updates the inventory list.
    /// </summary>
    ValueTask UpdateInventoryListAsync();
}
