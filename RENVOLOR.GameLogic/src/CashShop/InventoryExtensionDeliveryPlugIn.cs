using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Views.CashShop;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.CashShop;

/// <summary>
/// Delivers the inventory expansion item (group 14, number 162) of the cash shop: instead of an item, the
/// selected character gets one more inventory extension. The new slots open when the character is loaded next.
/// </summary>
[PlugIn]
[Display(Name = "Inventory extension delivery", Description = "A bought inventory expansion adds an inventory extension to the character, up to the configured maximum.")]
[Guid("5C0E2F3B-7D41-4A8E-9B6C-2E1F4D7A9C35")]
public sealed class InventoryExtensionDeliveryPlugIn : ICashShopProductDeliveryPlugIn, ISupportCustomConfiguration<InventoryExtensionDeliveryConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// Gets or sets the configuration.
    /// </summary>
    public InventoryExtensionDeliveryConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public ItemIdentifier Key => new(162, 14);

    /// <inheritdoc />
    public bool CanDeliver(CashShopProduct product)
        => product.CanBeDelivered() && new ItemIdentifier(product.ItemDefinition!.Number, product.ItemDefinition.Group) == this.Key;

    /// <inheritdoc />
    public ValueTask<CashShopUseResult> DeliverAsync(Player player, CashShopProduct product)
    {
        var maximum = Math.Min(this.Configuration?.MaximumExtensions ?? InventoryConstants.MaximumNumberOfExtensions, InventoryConstants.MaximumNumberOfExtensions);
        if (!this.CanDeliver(product) || player.SelectedCharacter is not { } character || character.InventoryExtensions >= maximum)
        {
            return ValueTask.FromResult(CashShopUseResult.Failed);
        }

        character.InventoryExtensions++;
        return ValueTask.FromResult(CashShopUseResult.Success);
    }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new InventoryExtensionDeliveryConfiguration();
}
