/*
 * Builds purchase receipts as negative coin grants whose Reason is JSON with both item names and
 * any gift recipient. Read parses that JSON back.
 */
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.CashShop;

public static class CashShopPurchaseReceipt
{
	private const string KIND = "cash-shop-purchase-v1";

	public static CashShopCoinGrant Create(IPlayerContext context, Account account,
		CashShopPackage package, int price, string? giftRecipient)
	{
		// A negative price throws, and the stored amount is negated so the receipt debits the
		// balance.
		ArgumentOutOfRangeException.ThrowIfNegative(price);
		var now = DateTime.UtcNow;
		var receipt = context.CreateNew<CashShopCoinGrant>();
		receipt.AccountId = account.GetId();
		receipt.CoinType = package.CoinType;
		receipt.Amount = -price;
		receipt.CreatedAt = now;
		receipt.AppliedAt = now;
		receipt.Reference = $"cashshop:{Guid.NewGuid():N}";
		receipt.Reason = JsonSerializer.Serialize(new CashShopPurchaseDetails(KIND,
			package.Name.ValueInNeutralLanguage,
			package.Name.GetTranslation(System.Globalization.CultureInfo.GetCultureInfo("vi"), true)
				?? package.Name.ValueInNeutralLanguage,
			giftRecipient));
		return receipt;
	}

	public static CashShopPurchaseDetails? Read(string? reason)
	{
		if (reason is null || reason.Length > 16_384 || !reason.StartsWith('{')) return null;
		try
		{
			var details = JsonSerializer.Deserialize<CashShopPurchaseDetails>(reason);
			// JSON that is valid but has another kind, such as a balance receipt, yields null.
			return details?.Kind == KIND ? details : null;
		}
		catch (JsonException) { return null; }
	}
}

public sealed record CashShopPurchaseDetails(string Kind, string NameEn, string NameVi,
	string? GiftRecipient);
