/*
 * Lets a shop buyer pay with inventory items instead of money. Qualifying items are scored with a
 * value each, a subset whose values sum exactly to the price is chosen, and those items are moved
 * one by one into free slots of the seller's inventory. Each moved item is recorded with its
 * former slot on the purchase, and that record drives the later notifications and the rollback
 * when a move fails. A pair of extension methods reads and writes an item's price columns as one
 * price value or null.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Views.Inventory;

namespace RENVOLOR.GameLogic.PlayerShopCurrencies;

/// <summary>Payment currency made of <see cref="Item"/> entities.</summary>
/// <remarks>KOR: 아이템 엔티티를 통화로 사용합니다.</remarks>
public sealed class ItemShopCurrencyExchange : IShopCurrencyExchange {
	/// <summary>Number of single items that one level step of a mixed jewel stands for.</summary>
	/// <remarks>KOR: 조합 보석 한 단계가 대신하는 단일 아이템의 개수입니다.</remarks>
	internal const int LevelThreshold = 10;

	/// <summary>Maximum item level counted as currency.</summary>
	/// <remarks>KOR: 통화로 인정받는 아이템의 최대 레벨입니다.</remarks>
	internal const byte LevelThresholdIndex = 2;

	#region Purchase Methods

	/// <inheritdoc/>
	public ShopPaymentResult CheckFunds(Player buyer, ShopPrice price) {
		// Sums weighted values, not item counts: a mixed jewel at level 1 adds 20.
		var available = GetCurrencyItems(buyer, price.PriceItem).Sum(static r => r.Count);
		if (available >= price.Amount) return ShopPaymentResult.Success;
		return ShopPaymentResult.LackOfCurrency;
	}

	/// <summary>Collects item entities from the buyer to pay for the purchase amount.<br/>
	/// KOR: 해당 구매 금액만큼 구매자로부터 아이템을 징수합니다.</summary>
	/// <param name="purchase">The purchase being paid.</param>
	public async ValueTask<ShopPaymentResult> TryPayAsync(ShopPurchase purchase) {
		// The total check runs first, so an unaffordable price is rejected before the search
		// allocates a table sized by the amount.
		var availables = GetCurrencyItems(purchase.Buyer, purchase.Price.PriceItem);
		if (availables.Sum(static r => r.Count) < purchase.Price.Amount)
			return ShopPaymentResult.LackOfCurrency;
		var items = FindExactPayment(availables, purchase.Price.Amount);
		if (items is null) return ShopPaymentResult.ExactAmountNotPayable;
		if (purchase.Buyer.Inventory is not { } buyerInventory
			|| purchase.Seller.Inventory is not { } sellerInventory)
			return ShopPaymentResult.Failed;
		// One free seller slot is reserved per selected item, so a full inventory fails before
		// anything moves.
		var indices = new List<byte>(sellerInventory.FreeSlots.Take(items.Count));
		if (indices.Count < items.Count) return ShopPaymentResult.SellerInventoryFull;
		for (int i = 0; i < items.Count; i++) {
			var item = items[i].Item;
			byte oldSlot = item.ItemSlot;
			await buyerInventory.RemoveItemAsync(item).ConfigureAwait(false);
			purchase.Buyer.PersistenceContext.Detach(item);
			purchase.TradeContext.Attach(item);
			item.ItemSlot = indices[i];
			if (!await sellerInventory.AddItemAsync(indices[i], item).ConfigureAwait(false)) {
				// The failing item is not yet in PaymentItems, so it is restored here by hand; the
				// rollback then returns only the items moved earlier.
				item.ItemSlot = oldSlot;
				purchase.TradeContext.Detach(item);
				purchase.Buyer.PersistenceContext.Attach(item);
				await buyerInventory.AddItemAsync(oldSlot, item).ConfigureAwait(false);
				await RollBackPaymentAsync(purchase, buyerInventory, sellerInventory).ConfigureAwait(false);
				purchase.Buyer.Logger.LogError("Couldn't move {item} to the free slot {slot} of the inventory of {seller}.",
					item, indices[i], purchase.Seller);
				return ShopPaymentResult.Failed;
			}
			// The old slot is kept for the rollback and for the buyer's removal notice.
			purchase.PaymentItems.Add((item, oldSlot));
		}
		return ShopPaymentResult.Success;
	}

	/// <inheritdoc/>
	public async ValueTask NotifySellerAsync(ShopPurchase purchase) {
		foreach (var (item, _) in purchase.PaymentItems)
			await purchase.Seller.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);
	}

	/// <inheritdoc/>
	public async ValueTask NotifyBuyerAsync(ShopPurchase purchase) {
		foreach (var (_, slot) in purchase.PaymentItems)
			await purchase.Buyer.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(slot)).ConfigureAwait(false);
	}
	/// <summary>
	/// Solves 0/1 subset sum: dp[j] holds the index of the row that first reached sum j, -1 marks
	/// an unreachable sum and int.MaxValue the empty sum. Returns null when no exact sum exists and
	/// an empty list for amount 0.
	/// </summary>
	internal static IReadOnlyList<(Item Item, int Count)>? FindExactPayment(
		IReadOnlyList<(Item Item, int Count)> rows,
		int amount
	) {
		var items = rows.OrderByDescending(r => r.Count).ToList();
		var dp = new int[amount + 1];
		Array.Fill(dp, -1);
		dp[0] = int.MaxValue;
		for (int i = 0; i < items.Count && dp[amount] < 0; i++) {
			int temp = items[i].Count;
			// Walking j downward reads only entries from earlier rows, so each row is used at most
			// once.
			for (int j = amount; j >= temp; j--)
				if (dp[j] < 0 && dp[j - temp] >= 0)
					dp[j] = i;
		}
		if (dp[amount] < 0) return null;
		var selected = new List<(Item Item, int Count)>();
		// With sorted counts 30, 10, 1, 1 and amount 12, dp[12]=3, dp[11]=2 and dp[10]=1, so rows
		// 3, 2 and 1 are taken while j goes 12, 11, 10, 0.
		for (int j = amount; j > 0;) {
			var item = items[dp[j]];
			selected.Add(item);
			j -= item.Count;
		}
		return selected;
	}
	/// <summary>
	/// A level-0 item of the price definition is worth 1. A mixed jewel whose single jewel matches
	/// the price is worth (level + 1) × 10, so levels 0, 1 and 2 give 10, 20 and 30.
	/// </summary>
	internal static IReadOnlyList<(Item Item, int Count)> GetCurrencyItems(Player player, ItemDefinition priceItem) {
		if (priceItem is null || player.Inventory is null) return [];
		var score = player.GameContext.Configuration.JewelMixes
			.Where(e => ShopPrice.HasSamePriceItem(e.SingleJewel, priceItem))
			.Select(static e => e.MixedJewel)
			.OfType<ItemDefinition>()
			.ToList();
		var results = new List<(Item, int)>();
		foreach (var item in player.Inventory.Items) {
			if (item.ItemSlot < InventoryConstants.EquippableSlotsCount) continue;
			var definition = item.Definition;
			if (definition is null || !definition.IsTradable
				|| item.ItemOptions.Any() || item.ItemSetGroups.Any()) continue;
			// A price-definition item above level 0 falls to the else branch and counts only if
			// its definition is also a matching mixed jewel.
			if (ShopPrice.HasSamePriceItem(definition, priceItem) && item.Level == 0)
				results.Add((item, 1));
			else if (item.Level <= LevelThresholdIndex
				&& score.Any(i => ShopPrice.HasSamePriceItem(i, definition)))
				results.Add((item, (item.Level + 1) * LevelThreshold));
		}
		return results;
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Puts every recorded item back into its original buyer slot and context, then clears the list
	/// so the notifications see no payment.
	/// </summary>
	private async ValueTask RollBackPaymentAsync(ShopPurchase purchase, IStorage buyerStorage, IStorage sellerStorage) {
		foreach (var (item, slot) in purchase.PaymentItems) {
			await sellerStorage.RemoveItemAsync(item).ConfigureAwait(false);
			item.ItemSlot = slot;
			purchase.TradeContext.Detach(item);
			purchase.Buyer.PersistenceContext.Attach(item);
			await buyerStorage.AddItemAsync(slot, item).ConfigureAwait(false);
		}
		purchase.PaymentItems.Clear();
	}
	#endregion
}

public static class ItemStorePriceExtensions {
    /// <summary>Pulls shop-price metadata out of any <see cref="Item"/>.
    /// A price is only meaningful when an amount is set; items with no configured price return
    /// <c>null</c> rather than a zero/empty <see cref="ShopPrice"/>.</summary>
    public static ShopPrice? GetStorePrice(this Item item)
        => item.StorePrice is > 0 and var amount
            ? new ShopPrice(amount, item.StorePriceItemDefinition, item.StorePriceCoinType)
            : null;

    /// <summary>Writes shop-price metadata onto an <see cref="Item"/>. Passing <c>null</c> clears
    /// all price columns.</summary>
    public static void SetStorePrice(this Item item, ShopPrice? price)
    {
        item.StorePrice = price?.Amount;
        item.StorePriceItemDefinition = price?.PriceItem;
        item.StorePriceCoinType = price?.CoinType;
    }
}
