using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.NPC;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which can replace the item and the price of a purchase from a merchant NPC, or refuse it.
/// </summary>
[PlugInPoint("NPC item purchase", "Plugins which can replace the item and the price of a purchase from a merchant NPC, or refuse it.")]
[System.Runtime.InteropServices.GuidAttribute("8C3F5A27-6E1D-4B90-A4C2-7D9E0B1F3A65")]
public interface INpcItemPurchasePlugIn
{
    /// <summary>
    /// Executed before the purchase of a source item from a merchant NPC is performed.
    /// </summary>
    /// <param name="player">The player who performs the purchase.</param>
    /// <param name="merchant">The merchant NPC.</param>
    /// <param name="eventArgs">The mutable details of the purchase: source item, configured price, replacement item, replacement price and the refusal reason.</param>
    ValueTask BeforePurchaseAsync(Player player, NonPlayerCharacter merchant, NpcItemPurchaseArgs eventArgs);

    /// <summary>
    /// Executed after a purchase has been performed successfully.
    /// </summary>
    /// <param name="player">The player who performed the purchase.</param>
    /// <param name="merchant">The merchant NPC.</param>
    /// <param name="eventArgs">The details of the purchase.</param>
    /// <param name="boughtItem">The item which was added to the player's inventory.</param>
    ValueTask AfterPurchaseAsync(Player player, NonPlayerCharacter merchant, NpcItemPurchaseArgs eventArgs, Item boughtItem);
}
