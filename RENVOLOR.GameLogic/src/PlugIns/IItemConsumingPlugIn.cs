using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when item consuming.
/// </summary>
[PlugInPoint("Item consuming", "Plug-ins which are called when item consuming.")]
[System.Runtime.InteropServices.Guid("81E88776-83C8-869F-2B5E-8A37195BF9F5")]
public interface IItemConsumingPlugIn
{
    /// <summary>
    /// Is called when item consuming.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="item">The item.</param>
    /// <param name="targetItem">The target item.</param>
    /// <param name="eventArgs">The event args.</param>
    void ItemConsuming(RENVOLOR.GameLogic.Player player, RENVOLOR.DataModel.Entities.Item item, RENVOLOR.DataModel.Entities.Item targetItem, System.ComponentModel.CancelEventArgs eventArgs);
}
