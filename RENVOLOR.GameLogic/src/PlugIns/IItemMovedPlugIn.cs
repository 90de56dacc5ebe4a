using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when item moved.
/// </summary>
[PlugInPoint("Item moved", "Plug-ins which are called when item moved.")]
[System.Runtime.InteropServices.Guid("386380C0-2186-36A2-78B3-C198E0877956")]
public interface IItemMovedPlugIn
{
    /// <summary>
    /// Is called when item moved.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="item">The item.</param>
    ValueTask ItemMovedAsync(RENVOLOR.GameLogic.Player player, RENVOLOR.DataModel.Entities.Item item);
}
