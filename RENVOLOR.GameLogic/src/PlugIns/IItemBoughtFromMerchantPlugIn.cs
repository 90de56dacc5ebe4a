using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when item bought from merchant.
/// </summary>
[PlugInPoint("Item bought from merchant", "Plug-ins which are called when item bought from merchant.")]
[System.Runtime.InteropServices.Guid("53039541-01A9-D6E6-CEF3-12E1807C5B51")]
public interface IItemBoughtFromMerchantPlugIn
{
    /// <summary>
    /// Is called when item bought from merchant.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="item">The item.</param>
    /// <param name="sourceItem">The source item.</param>
    /// <param name="merchant">The merchant.</param>
    void ItemBought(RENVOLOR.GameLogic.Player player, RENVOLOR.DataModel.Entities.Item item, RENVOLOR.DataModel.Entities.Item sourceItem, RENVOLOR.GameLogic.NPC.NonPlayerCharacter merchant);
}
