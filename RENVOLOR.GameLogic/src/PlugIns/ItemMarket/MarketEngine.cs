/*
 * Runs an item marketplace on a shared store: creating listings, buying, canceling, expiring, and
 * handing items and Zen back to accounts through pending queues. Buying takes two steps:
 * TryClaimForBuy removes the listing and returns the fee and net amount, then the caller either
 * calls FinalizePurchase to queue the delivery, payout and audit entry, or calls
 * RestoreClaimedListing to put the listing back. Canceled and expired listings become pending
 * deliveries to the seller, which callers read with the Peek methods and clear one by one with
 * CompleteDelivery or CompleteZenPayout. Every change runs inside Store.Mutate, whose lambdas
 * return a pair whose first element is false on each path that leaves the data untouched.
 */
namespace RENVOLOR.GameLogic.PlugIns.ItemMarket;

/// <summary>
/// Marketplace rules on top of a persisted <see cref="MarketStore"/>.
/// All mutations go through the store's read-modify-write section.
/// </summary>
public sealed class MarketEngine
{
    /// <summary>
    /// The enabled flag is checked only by CreateListing and TryClaimForBuy; cancel, expiry,
    /// withdrawal, finalizing and the delivery queues work while disabled.
    /// </summary>
    public MarketEngine(MarketConfiguration configuration, MarketStore store, bool enabled)
    {
        Configuration = configuration;
        Store = store;
        Enabled = enabled;
    }

    public MarketConfiguration Configuration { get; }
    public MarketStore Store { get; }
    public bool Enabled { get; }

    /// <summary>
    /// Any currency without an arm here falls to false, so it can be neither listed nor sold.
    /// </summary>
    public bool IsCurrencyAllowed(MarketCurrency currency) => currency switch
    {
        MarketCurrency.Zen => Configuration.AllowZen,
        MarketCurrency.WCoinC => Configuration.AllowWCoinC,
        MarketCurrency.WCoinP => Configuration.AllowWCoinP,
        MarketCurrency.GoblinPoints => Configuration.AllowGoblinPoints,
        _ => false
    };

    /// <summary>
    /// A fee of zero or less waives the check; otherwise the login must be in AccessPaid, compared
    /// case-insensitively.
    /// </summary>
    public bool HasAccess(string loginName) =>
        Configuration.AccessFee <= 0 ||
        Store.Read(d => Contains(d.AccessPaid, loginName));

    /// <summary>Buyer access is granted if the buyer fee is waived, the account has seller access, or the buyer fee was paid.</summary>
    public bool HasBuyerAccess(string loginName) =>
        Configuration.BuyerAccessFee <= 0 ||
        HasAccess(loginName) ||
        Store.Read(d => Contains(d.BuyerAccessPaid, loginName));

    /// <summary>
    /// Adds the login to AccessPaid when seller is true and to BuyerAccessPaid otherwise; a login
    /// already present in any casing leaves the data unchanged, so repeat grants do not duplicate
    /// entries.
    /// </summary>
    public void GrantAccess(string loginName, bool seller = true)
    {
        Store.Mutate(d =>
        {
            var list = seller ? d.AccessPaid : d.BuyerAccessPaid;
            if (Contains(list, loginName))
            {
                return (false, false);
            }
            list.Add(loginName);
            return (true, true);
        });
    }

    public bool IsItemBanned(byte group, short number)
    {
        // Builds the key as group, colon, number, so group 7 and number 12 give "7:12"; configured
        // entries are trimmed and matched case-insensitively, and null entries never match.
        var key = $"{group}:{number}";
        return Configuration.BannedItems.Any(b => string.Equals(b?.Trim(), key, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Deterministic fee math: floor fee, net never negative.</summary>
    public (int FeeAmount, int NetAmount) CalculateFee(int price)
    {
        // A non-positive price yields zero fee and zero net, so FinalizePurchase then queues no
        // Zen payout.
        if (price <= 0)
        {
            return (0, 0);
        }
        // Clamping to 0–50 keeps the fee at most half the price; for price 1000 at 7.5 the fee is
        // 75 and the net 925, and for price 99 at 5 the fee is floor(4.95) = 4 and the net 95.
        var percent = Math.Clamp(Configuration.FeePercent, 0d, 50d);
        var fee = (int)Math.Floor(price * (percent / 100.0));
        var net = Math.Max(0, price - fee);
        return (fee, net);
    }

    public MarketListResult CreateListing(
        string sellerLogin,
        string sellerCharacter,
        MarketItemSnapshot item,
        MarketCurrency currency,
        int price,
        DateTime utcNow,
        out MarketListing? listing)
    {
        listing = null;
        if (!Enabled)
        {
            return MarketListResult.Disabled;
        }
        if (!IsCurrencyAllowed(currency))
        {
            return MarketListResult.CurrencyDisabled;
        }
        if (price <= 0)
        {
            return MarketListResult.InvalidPrice;
        }
        if (IsItemBanned(item.Group, item.Number))
        {
            return MarketListResult.ItemBanned;
        }

        // Configured values below 1 are raised to 1, so a seller can always hold at least one
        // listing and each listing lasts at least one hour.
        var maxListings = Math.Max(1, Configuration.MaxListingsPerAccount);
        var expiryHours = Math.Max(1, Configuration.ExpiryHours);
        // SpecifyKind only relabels the Kind and keeps the ticks, so utcNow must already be UTC.
        var now = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);

        var result = Store.Mutate(data =>
        {
            // Counting inside the mutation keeps the limit check and the add in one section;
            // expired listings not yet removed still count toward the limit.
            var active = data.Listings.Count(l =>
                string.Equals(l.SellerLogin, sellerLogin, StringComparison.OrdinalIgnoreCase));
            if (active >= maxListings)
            {
                return (false, (MarketListResult.ListingLimitReached, (MarketListing?)null));
            }

            // The id is the first 12 of the 32 hex digits of a new GUID in "N" format.
            var made = new MarketListing
            {
                Id = Guid.NewGuid().ToString("N")[..12],
                SellerLogin = sellerLogin,
                SellerCharacter = sellerCharacter,
                Item = item,
                Currency = currency,
                Price = price,
                ListedAtUtc = now,
                ExpiresAtUtc = now.AddHours(expiryHours)
            };
            data.Listings.Add(made);
            AddAudit(data, Configuration.MaxAuditEntries, new MarketAuditEntry
            {
                AtUtc = now,
                Action = "List",
                ActorLogin = sellerLogin,
                ListingId = made.Id,
                ItemName = item.NameEn,
                Currency = currency.ToString(),
                GrossAmount = price,
                Source = "game"
            });
            return (true, (MarketListResult.Success, (MarketListing?)made));
        });

        // The listing out value is null for every result other than Success.
        var (status, created) = result;
        listing = created;
        return status;
    }

    /// <summary>
    /// Atomically removes a listing and returns a claim describing who gets paid.
    /// The caller is responsible for restoring the listing via <see cref="RestoreClaimedListing"/>
    /// if the buyer cannot finish (not enough currency / inventory full).
    /// </summary>
    public MarketBuyClaim TryClaimForBuy(string buyerLogin, string listingId, DateTime utcNow)
    {
        if (!Enabled)
        {
            return new MarketBuyClaim(MarketClaimResult.Disabled, null, 0, 0);
        }
        var now = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);

        return Store.Mutate(data =>
        {
            // The id is trimmed and matched case-insensitively; a null id never matches, so it is
            // reported as missing.
            var idx = data.Listings.FindIndex(l =>
                string.Equals(l.Id, listingId?.Trim(), StringComparison.OrdinalIgnoreCase));
            if (idx < 0)
            {
                return (false, new MarketBuyClaim(MarketClaimResult.AlreadySoldOrMissing, null, 0, 0));
            }
            var listing = data.Listings[idx];
            // A listing past its expiry but not yet removed is reported as missing and stays in
            // place for ExpireDueListings to return to the seller.
            if (now >= listing.ExpiresAtUtc)
            {
                return (false, new MarketBuyClaim(MarketClaimResult.AlreadySoldOrMissing, null, 0, 0));
            }
            if (string.Equals(listing.SellerLogin, buyerLogin, StringComparison.OrdinalIgnoreCase))
            {
                return (false, new MarketBuyClaim(MarketClaimResult.CannotBuyOwnListing, null, 0, 0));
            }
            // Removing the listing in the same section as the lookup means a second claim on the
            // same id finds nothing, so each listing is claimed at most once.
            data.Listings.RemoveAt(idx);
            var (fee, net) = CalculateFee(listing.Price);
            return (true, new MarketBuyClaim(MarketClaimResult.Claimed, listing, fee, net));
        });
    }

    /// <summary>Restore a listing removed by <see cref="TryClaimForBuy"/> when the buyer could not complete the purchase.</summary>
    public void RestoreClaimedListing(MarketListing listing)
    {
        Store.Mutate(data =>
        {
            // The lookup compares ids exactly, and the restored listing keeps its original expiry
            // and is appended at the end of the list.
            if (data.Listings.Any(l => l.Id == listing.Id))
            {
                return (false, false);
            }
            data.Listings.Add(listing);
            return (true, true);
        });
    }

    public bool WithdrawListing(string listingId)
    {
        return Store.Mutate(data =>
        {
            // The id must match exactly; there is no owner check, and unlike CancelListing no
            // delivery or audit entry is written.
            var removed = data.Listings.RemoveAll(l => l.Id == listingId) > 0;
            return (removed, removed);
        });
    }

    /// <summary>
    /// Atomically records a completed buy: delivery queue entry for the item
    /// plus the persisted payout entry for the seller (Zen sales only).
    /// </summary>
    public void FinalizePurchase(string buyerLogin, MarketBuyClaim claim, string source, DateTime utcNow,
        bool enqueueItemDelivery, bool enqueueZenPayout)
    {
        // Expects a claim whose result is Claimed; for other results Listing is null and the first
        // access to it inside the mutation throws.
        var listing = claim.Listing!;
        var now = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);
        Store.Mutate(data =>
        {
            // Delivery ids carry a reason prefix (buy, cancel, exp), so entries for the same
            // listing stay distinct when CompleteDelivery removes by id.
            if (enqueueItemDelivery)
            {
                data.PendingDeliveries.Add(new MarketPendingDelivery
                {
                    Id = "buy:" + listing.Id,
                    RecipientLogin = buyerLogin,
                    Item = listing.Item,
                    Reason = "Purchased",
                    CreatedAtUtc = now
                });
            }
            // A payout is queued only for Zen listings with a positive net; sales in other
            // currencies are recorded only in the audit log.
            if (enqueueZenPayout && listing.Currency == MarketCurrency.Zen && claim.NetAmount > 0)
            {
                data.PendingZen.Add(new MarketPendingZen
                {
                    Id = "zen:" + listing.Id,
                    SellerLogin = listing.SellerLogin,
                    NetZen = claim.NetAmount,
                    ListingId = listing.Id,
                    CreatedAtUtc = now
                });
            }
            AddAudit(data, Configuration.MaxAuditEntries, new MarketAuditEntry
            {
                AtUtc = now,
                Action = "Buy",
                ActorLogin = buyerLogin,
                CounterpartyLogin = listing.SellerLogin,
                ListingId = listing.Id,
                ItemName = listing.Item.NameEn,
                Currency = listing.Currency.ToString(),
                GrossAmount = listing.Price,
                FeeAmount = claim.FeeAmount,
                NetAmount = claim.NetAmount,
                Source = source
            });
            // Reports a change even when both flags are false, because the audit entry is always
            // added.
            return (true, true);
        });
    }

    public bool CancelListing(string actorLogin, string listingId, bool isAdmin, string source, DateTime utcNow)
    {
        var now = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);
        return Store.Mutate(data =>
        {
            // The lookup is trimmed and case-insensitive; a missing listing, or a non-admin acting
            // on someone else's listing, returns false with nothing changed.
            var listing = data.Listings.FirstOrDefault(l =>
                string.Equals(l.Id, listingId?.Trim(), StringComparison.OrdinalIgnoreCase));
            if (listing is null)
            {
                return (false, false);
            }
            if (!isAdmin && !string.Equals(listing.SellerLogin, actorLogin, StringComparison.OrdinalIgnoreCase))
            {
                return (false, false);
            }
            data.Listings.Remove(listing);
            // The item goes back to the seller as a pending delivery; the reason is
            // ReturnedByAdmin whenever isAdmin is set, even when the admin owns the listing.
            data.PendingDeliveries.Add(new MarketPendingDelivery
            {
                Id = "cancel:" + listing.Id,
                RecipientLogin = listing.SellerLogin,
                Item = listing.Item,
                Reason = isAdmin ? "ReturnedByAdmin" : "Canceled",
                CreatedAtUtc = now
            });
            AddAudit(data, Configuration.MaxAuditEntries, new MarketAuditEntry
            {
                AtUtc = now,
                Action = "Cancel",
                ActorLogin = actorLogin,
                CounterpartyLogin = listing.SellerLogin,
                ListingId = listing.Id,
                ItemName = listing.Item.NameEn,
                Currency = listing.Currency.ToString(),
                GrossAmount = listing.Price,
                Source = source
            });
            return (true, true);
        });
    }

    /// <summary>Expires due listings. Returns how many expired (callers broadcast when &gt; 0).</summary>
    public int ExpireDueListings(DateTime utcNow)
    {
        var now = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);
        return Store.Mutate(data =>
        {
            // ToList takes a snapshot first because removing from the list while enumerating Where
            // would throw; with now at 11:00, listings expiring at 10:00 and 11:00 are both due
            // because the test is >=.
            var due = data.Listings.Where(l => now >= l.ExpiresAtUtc).ToList();
            if (due.Count == 0)
            {
                return (false, 0);
            }
            foreach (var listing in due)
            {
                data.Listings.Remove(listing);
                data.PendingDeliveries.Add(new MarketPendingDelivery
                {
                    Id = "exp:" + listing.Id,
                    RecipientLogin = listing.SellerLogin,
                    Item = listing.Item,
                    Reason = "Expired",
                    CreatedAtUtc = now
                });
                AddAudit(data, Configuration.MaxAuditEntries, new MarketAuditEntry
                {
                    AtUtc = now,
                    Action = "Expire",
                    ActorLogin = "system",
                    CounterpartyLogin = listing.SellerLogin,
                    ListingId = listing.Id,
                    ItemName = listing.Item.NameEn,
                    Currency = listing.Currency.ToString(),
                    GrossAmount = listing.Price,
                    Source = "system"
                });
            }
            return (true, due.Count);
        });
    }

    /// <summary>
    /// Returns a filtered copy; entries stay queued until CompleteDelivery removes them, so a
    /// failed hand-over can be retried.
    /// </summary>
    public IReadOnlyList<MarketPendingDelivery> PeekDeliveries(string loginName) =>
        Store.Read(d => d.PendingDeliveries
            .Where(p => string.Equals(p.RecipientLogin, loginName, StringComparison.OrdinalIgnoreCase)).ToList());

    /// <summary>
    /// The id must match exactly; an unknown id removes nothing and reports no change.
    /// </summary>
    public void CompleteDelivery(string deliveryId)
    {
        Store.Mutate(d =>
        {
            var removed = d.PendingDeliveries.RemoveAll(p => p.Id == deliveryId) > 0;
            return (removed, removed);
        });
    }

    /// <summary>
    /// Works like PeekDeliveries, filtering payouts case-insensitively by seller login and leaving
    /// them queued until CompleteZenPayout.
    /// </summary>
    public IReadOnlyList<MarketPendingZen> PeekZenPayouts(string loginName) =>
        Store.Read(d => d.PendingZen
            .Where(p => string.Equals(p.SellerLogin, loginName, StringComparison.OrdinalIgnoreCase)).ToList());

    public void CompleteZenPayout(string payoutId)
    {
        Store.Mutate(d =>
        {
            var removed = d.PendingZen.RemoveAll(p => p.Id == payoutId) > 0;
            return (removed, removed);
        });
    }

    /// <summary>
    /// The log stays newest first and holds at least 10 entries; with a cap of 100, the 101st
    /// insert removes the entry at index 100, which is the oldest.
    /// </summary>
    private static void AddAudit(MarketStoreData data, int cap, MarketAuditEntry entry)
    {
        data.AuditLog.Insert(0, entry); // newest first
        var keep = Math.Max(10, cap);
        if (data.AuditLog.Count > keep)
        {
            data.AuditLog.RemoveRange(keep, data.AuditLog.Count - keep);
        }
    }

    /// <summary>
    /// Membership checks ignore case, so logins differing only in casing count as the same account.
    /// </summary>
    private static bool Contains(List<string> logins, string loginName) =>
        logins.Any(l => string.Equals(l, loginName, StringComparison.OrdinalIgnoreCase));
}
