using RENVOLOR.DataModel;

namespace RENVOLOR.GameLogic.CashShop;

/// <summary>
/// The configuration of the <see cref="InventoryExtensionDeliveryPlugIn"/>.
/// </summary>
public class InventoryExtensionDeliveryConfiguration
{
    /// <summary>
    /// Gets or sets the number of inventory extensions a character can get at most; the inventory never holds
    /// more than <see cref="InventoryConstants.MaximumNumberOfExtensions"/>.
    /// </summary>
    public int MaximumExtensions { get; set; } = InventoryConstants.MaximumNumberOfExtensions;
}
