using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.ItemMarket;

/// <summary>
/// Serialises the market state for the portal panel (or any client) as JSON: listings, your
/// pending-delivery / pending-zen inbox, fee settings, and the caller's permission flags.
/// </summary>
public static class MarketStateWriter
{
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        // Non-ASCII characters (Vietnamese item names) are escaped to \uXXXX afterwards by EscapeNonAscii.
        Encoder = JavaScriptEncoder.Default,
        WriteIndented = false,
    };

    /// <summary>
    /// Public-facing state: every player sees listings + the global toggles, but no per-account
    /// inbox or permissions. Used when no login name is available.
    /// Action feedback travels through <see cref="WriteAccountState"/> instead.
    /// </summary>
    public static string WritePublic(MarketEngine engine, DateTime utcNow)
        => WriteInternal(engine, null, null, utcNow, actionResult: null, messageEn: null, messageVi: null);

    /// <summary>
    /// Account-scoped state: the same listings payload plus accessAllowed/buyerPermitted flags and this
    /// account's pending inbox. When an action result is given, its code + localized message ride along
    /// in the same JSON envelope so the panel can render a banner in a single round-trip.
    /// </summary>
    public static string WriteAccountState(
        MarketEngine engine,
        string? loginName,
        IReadOnlyList<(byte BagIndex, MarketItemSnapshot Item)>? bagItems,
        DateTime utcNow,
        string? actionResult = null,
        string? messageEn = null,
        string? messageVi = null)
        => WriteInternal(engine, loginName, bagItems, utcNow, actionResult, messageEn, messageVi);

    private static string WriteInternal(
        MarketEngine engine,
        string? loginName,
        IReadOnlyList<(byte BagIndex, MarketItemSnapshot Item)>? bagItems,
        DateTime utcNow,
        string? actionResult,
        string? messageEn,
        string? messageVi)
    {
        var cfg = engine.Configuration;
        // The projection runs inside the store's lock, and every sequence is materialised with
        // ToList there. A lazy query returned from this lambda would be enumerated only after the
        // lock is released.
        var data = engine.Store.Read(d =>
        {
            // Newest listings come first, capped at 120. Older listings are left out of the
            // payload, not deleted. Equal timestamps keep their stored order because
            // OrderByDescending is stable.
            var listings = d.Listings.OrderByDescending(l => l.ListedAtUtc).Take(120).Select(l => new
            {
                id = l.Id,
                sellerCharacter = l.SellerCharacter,
                // Flag listings owned by the account currently looking at the market so the panel can
                // render a "Cancel" button next to "Buy".
                isMine = !string.IsNullOrWhiteSpace(loginName)
                         && string.Equals(l.SellerLogin, loginName, StringComparison.OrdinalIgnoreCase),
                currency = l.Currency.ToString(),
                currencyCode = (int)l.Currency,
                price = l.Price,
                listedAt = ToMs(l.ListedAtUtc),
                expiresAt = ToMs(l.ExpiresAtUtc),
                item = new
                {
                    group = l.Item.Group,
                    number = l.Item.Number,
                    level = l.Item.Level,
                    durability = l.Item.Durability,
                    skill = l.Item.Skill,
                    luck = l.Item.Luck,
                    optionLevel = l.Item.OptionLevel,
                    excellentOptions = l.Item.ExcellentOptions,
                    nameEn = l.Item.NameEn,
                    nameVi = l.Item.NameVi,
                },
            }).ToList();

            // Without a login there is no inbox, so an empty list is sent. ToList<object> gives
            // both branches the same type.
            var deliveries = string.IsNullOrWhiteSpace(loginName)
                ? new List<object>()
                : d.PendingDeliveries
                    .Where(x => string.Equals(x.RecipientLogin, loginName, StringComparison.OrdinalIgnoreCase))
                    .Select(x => new
                    {
                        id = x.Id,
                        reason = x.Reason,
                        nameEn = x.Item.NameEn,
                        nameVi = x.Item.NameVi,
                        level = x.Item.Level,
                    })
                    .ToList<object>();

            // Sum over no matching rows yields 0, so an account with no sales looks the same as an
            // anonymous viewer. LINQ's Sum is checked, so a total past long.MaxValue throws
            // instead of wrapping.
            var pendingZen = string.IsNullOrWhiteSpace(loginName)
                ? 0L
                : d.PendingZen.Where(x => string.Equals(x.SellerLogin, loginName, StringComparison.OrdinalIgnoreCase)).Sum(x => x.NetZen);

            return new { listings, deliveries, pendingZen };
        });

        // Bag rows for the caller. Banned items are flagged so the panel can pre-disable them.
        var bag = (bagItems ?? Array.Empty<(byte, MarketItemSnapshot)>()).Select(b => new
        {
            bagIndex = b.BagIndex,
            group = b.Item.Group,
            number = b.Item.Number,
            level = b.Item.Level,
            nameEn = b.Item.NameEn,
            nameVi = b.Item.NameVi,
            banned = engine.IsItemBanned(b.Item.Group, b.Item.Number),
        }).ToList();

        int total = 1;
        // Without a login, accessAllowed and buyerPermitted serialise as JSON null, so the client
        // can tell "unknown" apart from false.
        return EscapeNonAscii(JsonSerializer.Serialize(new
        {
            ok = total,
            enabled = engine.Enabled,
            accessAllowed = string.IsNullOrWhiteSpace(loginName) ? null : (bool?)engine.HasAccess(loginName!),
            buyerPermitted = string.IsNullOrWhiteSpace(loginName) ? null : (bool?)engine.HasBuyerAccess(loginName!),
            allowWebsite = cfg.AllowWebsite,
            serverNow = ToMs(utcNow),
            settings = new
            {
                allowZen = cfg.AllowZen,
                allowWCoinC = cfg.AllowWCoinC,
                allowWCoinP = cfg.AllowWCoinP,
                allowGoblinPoints = cfg.AllowGoblinPoints,
                feePercent = cfg.FeePercent,
                accessFee = cfg.AccessFee,
                buyerAccessFee = cfg.BuyerAccessFee,
                accessFeeCoin = cfg.AccessFeeCoinType.ToString(),
                listingZenFee = cfg.ListingZenFee,
                maxListingsPerAccount = cfg.MaxListingsPerAccount,
            },
            listings = data.listings,
            deliveries = data.deliveries,
            // Pending balances come only from this account's sale proceeds — other players' inboxes are private.
            pendingZen = data.pendingZen,
            bagItems = bag,
            action = actionResult is null
                ? null
                : new { code = actionResult, en = messageEn, vi = messageVi },
        }, JsonOptions));
    }

    /// <summary>
    /// Kind is overwritten, not converted, so a Local or Unspecified value is read as if it were
    /// already UTC. One second past the Unix epoch gives 1000.
    /// </summary>
    private static long ToMs(DateTime utc) => new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();

    /// <summary>
    /// Walk the serialised JSON and replace every char &gt;= 0x80 with <c>\uXXXX</c>, buffered in a
    /// <see cref="StringBuilder"/>.
    /// </summary>
    private static string EscapeNonAscii(string json)
    {
        // The input length is only the starting capacity, since each escaped char grows from one
        // to six.
        var sb = new StringBuilder(json.Length);
        foreach (var c in json)
        {
            // ASCII passes through untouched, including escapes the serialiser already wrote.
            if (c < 128)
            {
                sb.Append(c);
                continue;
            }
            // Lowercase 4-hex escape.
            sb.Append("\\u");
            sb.Append(((int)c).ToString("x4"));
        }
        return sb.ToString();
    }
}
