/*
 * Turns a stored coin-history reason into a localized sentence and renders timestamps in the host
 * time zone. Format tries each receipt reader in a fixed order and returns the first match. Names
 * come from the Vietnamese fields when the UI language is Vietnamese and from the English fields
 * otherwise.
 */
using System.Globalization;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlugIns.GiftBox;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Web.AdminPanel.Services;

public static class CashShopHistoryText
{
    /// <summary>
    /// The property is expression-bodied, so the zone is fetched from host settings on every read.
    /// </summary>
    private static TimeZoneInfo SydneyZone => HostSettings.CurrentTimeZone();

    /// <summary>
    /// A null or unrecognized reason falls through every reader and is returned unchanged, with
    /// null becoming an empty string.
    /// </summary>
    public static string Format(string? reason)
    {
        var culture = CultureInfo.CurrentUICulture;

        var giftReceipt = GiftBoxCollection.ReadReceiptMetadata(reason);
        if (giftReceipt is not null)
        {
            var title = culture.TwoLetterISOLanguageName == "vi"
                ? giftReceipt.TitleVi
                : giftReceipt.TitleEn;
            return string.Format(culture,
                Properties.Resources.GiftBoxCoinHistoryCollected,
                title);
        }

        var vipReceipt = VipWallet.ReadReceipt(reason);
        if (vipReceipt is not null)
        {
            var beforeLabel = culture.TwoLetterISOLanguageName == "vi"
                ? vipReceipt.Intent.NameVi
                : vipReceipt.Intent.NameEn;
            return string.Format(culture,
                Properties.Resources.VipCoinHistoryPurchase,
                beforeLabel,
                vipReceipt.Intent.Plan.Days);
        }

        if (VipWallet.ReadRemovalReceipt(reason) is not null)
        {
            return Properties.Resources.VipCoinHistoryRemoved;
        }

        var dailyReceipt = VipDailyCoins.ReadReceipt(reason);
        if (dailyReceipt is not null)
        {
            var name = culture.TwoLetterISOLanguageName == "vi"
                ? dailyReceipt.NameVi
                : dailyReceipt.NameEn;
            return string.Format(culture,
                Properties.Resources.VipCoinHistoryDaily,
                name);
        }

        var purchase = CashShopPurchaseReceipt.Read(reason);
        if (purchase is not null)
        {
            var packageName = culture.TwoLetterISOLanguageName == "vi"
                ? purchase.NameVi
                : purchase.NameEn;
            // When a gift recipient is present, the gift template is used, naming the recipient
            // first and the package second.
            return string.IsNullOrEmpty(purchase.GiftRecipient)
                ? string.Format(culture,
                    Properties.Resources.AccountCoinHistoryCashShop,
                    packageName)
                : string.Format(culture,
                    Properties.Resources.AccountCoinHistoryGift,
                    purchase.GiftRecipient,
                    packageName);
        }

        var balanceReceipt = CashShopBalanceReceipt.Read(reason);
        if (balanceReceipt is null)
        {
            return reason ?? string.Empty;
        }

        // The key is the prefix followed by the action text, so each action a balance receipt can
        // carry needs a matching resource.
        var resourceName = $"AccountCoinHistory{balanceReceipt.Action}";
        var resourceTemplate = Properties.Resources.ResourceManager.GetString(resourceName, culture)!;
        // A blank or whitespace-only character name is replaced by a generic localized label.
        var otherCharacter = string.IsNullOrWhiteSpace(balanceReceipt.OtherCharacter)
            ? Properties.Resources.AccountCoinHistoryOtherCharacter
            : balanceReceipt.OtherCharacter;
        return string.Format(culture, resourceTemplate, otherCharacter);
    }

    /// <summary>
    /// Renders a UTC timestamp in the host's configured time zone.
    /// </summary>
    public static string Sydney(DateTime utc)
    {
        // SpecifyKind marks the value as UTC, because ConvertTimeFromUtc rejects values whose Kind
        // is Local.
        var local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), SydneyZone);
        // Invariant culture keeps the day-first, 24-hour pattern fixed whatever the UI culture is.
        return local.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
    }
}
