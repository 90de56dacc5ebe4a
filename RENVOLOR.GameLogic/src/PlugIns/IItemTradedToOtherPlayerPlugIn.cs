using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when item traded to other player.
/// </summary>
[PlugInPoint("Item traded to other player", "Plug-ins which are called when item traded to other player.")]
[System.Runtime.InteropServices.Guid("1EF083C2-2C2B-E145-0266-931026E05A55")]
public interface IItemTradedToOtherPlayerPlugIn
{
    /// <summary>
    /// Is called when item traded to other player.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="target">The target.</param>
    /// <param name="item">The item.</param>
    void ItemTraded(RENVOLOR.GameLogic.Interactions.ITrader source, RENVOLOR.GameLogic.Interactions.ITrader target, RENVOLOR.DataModel.Entities.Item item);
}
