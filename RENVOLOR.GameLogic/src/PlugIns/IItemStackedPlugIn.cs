using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when item stacked.
/// </summary>
[PlugInPoint("Item stacked", "Plug-ins which are called when item stacked.")]
[System.Runtime.InteropServices.Guid("D3A31859-F5AD-DE16-01A6-1D6EE48E0F3F")]
public interface IItemStackedPlugIn
{
    /// <summary>
    /// Is called when item stacked.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="sourceItem">The source item.</param>
    /// <param name="targetItem">The target item.</param>
    ValueTask ItemStackedAsync(RENVOLOR.GameLogic.Player player, RENVOLOR.DataModel.Entities.Item sourceItem, RENVOLOR.DataModel.Entities.Item targetItem);
}
