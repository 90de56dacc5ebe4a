/*
 * Chooses the plug-in that delivers a cash shop product's item. It tries a plug-in keyed to the
 * exact item, then one keyed to its whole group, and otherwise falls back to
 * DurableEntityDelivery. The chosen plug-in must still accept the product.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.CashShop;

public static class CashShopProductDelivery
{
	public static bool CanDeliver(IGameContext gameContext, CashShopProduct product) =>
		GetDelivery(gameContext, product) is not null;

	public static ICashShopProductDeliveryPlugIn? GetDelivery(IGameContext gameContext,
		CashShopProduct product)
	{
		var definition = product.ItemDefinition;
		if (definition is null)
			return null;
		var manager = gameContext.PlugInManager;
		var exact = new ItemIdentifier(
			definition.Number,
			definition.Group);
		// A null number makes the key cover every item in the definition's group.
		var wildcard = new ItemIdentifier(null, definition.Group);
		var delivery = manager.GetStrategy<ItemIdentifier,
			ICashShopProductDeliveryPlugIn>(exact)
			?? manager.GetStrategy<ItemIdentifier,
				ICashShopProductDeliveryPlugIn>(wildcard);
		if (delivery is null)
		{
			// Each concrete known plug-in type with a parameterless constructor is instantiated
			// only to read its key.
			var explicitKeys = manager
				.GetKnownPlugInsOf<ICashShopProductDeliveryPlugIn>()
				.Where(type => !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) is not null)
				.Select(type => ((ICashShopProductDeliveryPlugIn)Activator.CreateInstance(type)!).Key)
				.ToHashSet();
			// If a known plug-in claims this key but the manager returned none, the default
			// delivery is not used.
			if (explicitKeys.Contains(exact) || explicitKeys.Contains(wildcard)) return null;
			delivery = new DurableEntityDelivery();
		}
		return delivery.CanDeliver(product) ? delivery : null;
	}
}
