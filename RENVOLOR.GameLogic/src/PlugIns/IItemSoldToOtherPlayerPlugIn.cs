using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when item sold to other player.
/// </summary>
[PlugInPoint("Item sold to other player", "Plug-ins which are called when item sold to other player.")]
[System.Runtime.InteropServices.Guid("4F54C3A0-1FD0-D002-F499-73F46D6B3604")]
public interface IItemSoldToOtherPlayerPlugIn
{
    /// <summary>
    /// Is called when item sold to other player.
    /// </summary>
    /// <param name="seller">The seller.</param>
    /// <param name="item">The item.</param>
    /// <param name="buyer">The buyer.</param>
    void ItemSold(RENVOLOR.GameLogic.Player seller, RENVOLOR.DataModel.Entities.Item item, RENVOLOR.GameLogic.Player buyer);
}
