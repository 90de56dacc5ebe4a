using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Views.CashShop;
using RENVOLOR.GameLogic.Views.Inventory;

namespace RENVOLOR.GameLogic.CashShop;

/// <summary>
/// The delivery of a product which no strategy claims: its item is put into the player's
/// inventory as a lasting (not timed) item.
/// </summary>
public sealed class DurableEntityDelivery : ICashShopProductDeliveryPlugIn
{
    /// <summary>
    /// Gets the key; this delivery is no selectable strategy, it is used when none claims the item.
    /// </summary>
    public ItemIdentifier Key => default;

    /// <inheritdoc />
    public bool CanDeliver(CashShopProduct product) => product.CanBeDelivered();

    /// <inheritdoc />
    public async ValueTask<CashShopUseResult> DeliverAsync(Player player, CashShopProduct product)
    {
        if (!this.CanDeliver(product) || player.Inventory is not { } inventory)
        {
            return CashShopUseResult.Failed;
        }

        var definition = product.ItemDefinition!;
        var item = new TemporaryItem { Definition = definition, Level = product.ItemLevel };
        item.Durability = item.IsStackable()
            ? Math.Clamp(product.Quantity, 1, Math.Max(1, (int)definition.Durability))
            : item.GetMaximumDurabilityOfOnePiece();
        if (inventory.CheckInvSpace(item) is not { } slot)
        {
            return CashShopUseResult.InventoryFull;
        }

        var persistent = item.MakePersistent(player.PersistenceContext);
        if (!await inventory.AddItemAsync(slot, persistent).ConfigureAwait(false))
        {
            player.PersistenceContext.Detach(persistent);
            return CashShopUseResult.InventoryFull;
        }

        await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(persistent)).ConfigureAwait(false);
        return CashShopUseResult.Success;
    }
}
