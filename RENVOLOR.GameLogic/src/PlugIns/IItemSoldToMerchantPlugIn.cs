using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when item sold to merchant.
/// </summary>
[PlugInPoint("Item sold to merchant", "Plug-ins which are called when item sold to merchant.")]
[System.Runtime.InteropServices.Guid("199FCFBD-B9B9-A71F-4A75-899D6CDBA3E4")]
public interface IItemSoldToMerchantPlugIn
{
    /// <summary>
    /// Is called when item sold to merchant.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="item">The item.</param>
    /// <param name="merchant">The merchant.</param>
    void ItemSold(RENVOLOR.GameLogic.Player player, RENVOLOR.DataModel.Entities.Item item, RENVOLOR.GameLogic.NPC.NonPlayerCharacter merchant);
}
