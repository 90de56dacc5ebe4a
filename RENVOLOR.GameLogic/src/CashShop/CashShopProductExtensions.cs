/*
 * A product is deliverable only with an item definition and zero duration.
 */
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.CashShop;

public static class CashShopProductExtensions
{
	public static bool CanBeDelivered(this CashShopProduct product) =>
		product.ItemDefinition is not null && product.Duration == TimeSpan.Zero;
}
