using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Represents an NPC store item purchase event.
/// </summary>
public class NpcItemPurchaseArgs
{
    /// <summary>
    /// The store item is fixed here. Plug-ins may set ReplacementItem, Price and Cancel, and the
    /// caller reads them after the plug-ins have run.
    /// </summary>
    public NpcItemPurchaseArgs(Item storeItem)
    {
        StoreItem = storeItem;
    }

    /// <summary>
    /// The item which has been selected to buy from the NPC store by the player.
    /// </summary>
    public Item StoreItem { get; }

    /// <summary>
    /// The item which has been created to be handed over to the player after successful purchase.
    /// </summary>
    public Item? ReplacementItem { get; set; }

    /// <summary>
    /// The price which has been determined.
    /// </summary>
    public long? Price { get; set; }

    /// <summary>
    /// Determines whether the event shall be canceled after the plug-ins are invoked.
    /// </summary>
    public bool Cancel { get; set; }
}
