using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when item moving.
/// </summary>
[PlugInPoint("Item moving", "Plug-ins which are called when item moving.")]
[System.Runtime.InteropServices.Guid("3E165F73-46C9-34DB-E9F9-F63E848EF3BA")]
public interface IItemMovingPlugIn
{
    /// <summary>
    /// Is called when item moving.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="item">The item.</param>
    /// <param name="targetStorage">The target storage.</param>
    /// <param name="slot">The slot.</param>
    /// <param name="eventArgs">The event args.</param>
    void ItemMoving(RENVOLOR.GameLogic.Player player, RENVOLOR.DataModel.Entities.Item item, RENVOLOR.GameLogic.Storages targetStorage, int slot, System.ComponentModel.CancelEventArgs eventArgs);
}
