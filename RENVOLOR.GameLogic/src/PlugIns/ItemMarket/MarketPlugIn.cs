/*
 * Runs an in-game item market on top of a MarketEngine ledger. Players open it through a
 * configured NPC, or it is pushed to them on entering the world, and from there they list bag
 * items for Zen or Cash Shop coins, buy, cancel, and claim what escrow owes them. Each action
 * follows the same path: resolve the login, get the engine cached for the current configuration,
 * pass the safe-zone and paid-access gates, then move money and items. Every change is saved, and
 * earlier steps are undone when a later one fails. Listed items are held through HeldItems and
 * referenced by a storage id in the snapshot, and delivery reads that id back or builds a fresh
 * item when it is empty. Every outcome ends in NotifyAsync, which shows a message in the player's
 * language and resends the full market state.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using RENVOLOR;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.GameLogic.PlugIns.Escrow;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.PlugIns;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic.PlugIns.ItemMarket;

/// <summary>
/// Marked disabled by default; because it is an IPlayerStateChangedPlugIn, Get can find it among
/// the active plug-ins of that kind.
/// </summary>
[PlugIn, Display(Name = "RENVOLOR Item Market", Description = "Atomic escrow marketplace for buying and selling items with Zen or coins in-game and on the website (OFF by default).")]
[Guid("A41D9B83-27F6-409C-B1E4-5C83D2F6E790")]
public sealed class MarketPlugIn : IPeriodicTaskPlugIn, IPlayerStateChangedPlugIn, IPlayerTalkToNpcPlugIn,
    ISupportCustomConfiguration<MarketConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    /// <summary>
    /// Set from the stored custom configuration; GetEngine and PlayerTalksToNpcAsync both cope with
    /// it being null, GetEngine by assigning a fresh default.
    /// </summary>
    public MarketConfiguration Configuration { get; set; } = null!;

    /// <summary>
    /// Pairs the engine with the configuration instance it was built from, so GetEngine can tell by
    /// reference whether the configuration was replaced; null until the first call.
    /// </summary>
    private (MarketConfiguration Configuration, MarketEngine Engine)? _engine;
    // Paid listing access is granted exactly once even when two debits race.
    private readonly SemaphoreSlim _accessGate = new(1, 1);
    /// <summary>
    /// Time of the last expiry sweep; MinValue makes the first ExecuteTaskAsync call sweep at once.
    /// </summary>
    private DateTime _lastExpireUtc = DateTime.MinValue;

    /// <summary>
    /// Returns null when no active MarketPlugIn is registered among the IPlayerStateChangedPlugIn
    /// plug-ins.
    /// </summary>
    public static MarketPlugIn? Get(IGameContext gameContext)
        => gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<MarketPlugIn>().FirstOrDefault();

    /// <summary>Capture the listable facts of a bag item for the item page.</summary>
    public static MarketItemSnapshot SnapshotFromItem(Item item)
    {
        var definition = item.Definition;
        // Only the first entry of type Option is used; its Level becomes OptionLevel, or 0 when
        // there is none.
        var option = item.ItemOptions.FirstOrDefault(o => o.ItemOption?.OptionType == ItemOptionTypes.Option);
        var luck = item.ItemOptions.Any(o => o.ItemOption?.OptionType == ItemOptionTypes.Luck);
        // Excellent options are packed one bit each: option number n sets bit n-1, so numbers 1
        // and 3 give 0b101 = 5, and numbers outside 1 to 8 are dropped because they do not fit a
        // byte.
        byte excellentMask = 0;
        foreach (var entry in item.ItemOptions)
        {
            if (entry.ItemOption?.OptionType != ItemOptionTypes.Excellent)
            {
                continue;
            }

            var index = entry.ItemOption.Number;
            if (index >= 1 && index <= 8)
            {
                excellentMask |= (byte)(1 << (index - 1));
            }
        }

        // Falls back to the neutral-language name when no translation is found; the Vietnamese
        // name in turn falls back to the English one.
        static string Name(ItemDefinition d, string culture)
            => d.Name.GetTranslation(CultureInfo.GetCultureInfo(culture), fallback: true) ?? d.Name.ValueInNeutralLanguage;

        var nameEn = Name(definition, "en");
        // Durability is cast to int and clamped to 0..255 so it fits a byte, so 300 is stored as
        // 255. StorageId is left empty here and filled in by ListItemAsync after the item is held.
        return new MarketItemSnapshot
        {
            Group = definition.Group, Number = definition.Number, Level = item.Level,
            Durability = (byte)Math.Clamp((int)item.Durability, 0, byte.MaxValue),
            Skill = item.HasSkill, Luck = luck, OptionLevel = (byte)(option?.Level ?? 0), ExcellentOptions = excellentMask,
            NameEn = nameEn,
            NameVi = definition.Name.GetTranslation(CultureInfo.GetCultureInfo("vi"), fallback: true) ?? nameEn,
        };
    }

    /// <summary>
    /// Used when no custom configuration has been stored yet.
    /// </summary>
    public object CreateDefaultConfig() => new MarketConfiguration();

    /// <summary>Rebuilt whenever the operator replaces the configuration.</summary>
    public MarketEngine GetEngine()
    {
        // Assigns a default configuration when none is set, so the property and the cached engine
        // refer to the same instance afterwards.
        var configuration = this.Configuration ??= new MarketConfiguration();
        // Reuses the cached engine only while the configuration is the same instance; a new
        // instance builds a new engine even if its values are equal.
        if (_engine is (var cached, var existing) && ReferenceEquals(cached, configuration))
        {
            return existing;
        }

        // One engine per configuration snapshot.
        var engine = new MarketEngine(configuration, MarketStore.Open(configuration.FileName), enabled: true);
        // The previous engine is simply replaced, and the store is reopened from the configured
        // file name each time the configuration instance changes.
        _engine = (configuration, engine);
        return engine;
    }

    public ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var nowUtc = DateTime.UtcNow;
        // Sweeps at most once per minute however often the periodic task fires: with the last
        // sweep at t, a call at t+30s returns early and one at t+60s sweeps.
        if (nowUtc - _lastExpireUtc < TimeSpan.FromMinutes(1))
        {
            return ValueTask.CompletedTask;
        }

        // The timestamp is stored before the sweep, so a sweep that throws is not retried until
        // the minute has passed.
        _lastExpireUtc = nowUtc;
        // Expire in the ledger only: a player may be offline while the item
        // itself waits in the storage-bank, which still holds it once back.
        GetEngine().ExpireDueListings(nowUtc);
        return ValueTask.CompletedTask;
    }

    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Pushes the state unrequested only on entering the world with a selected character; all
        // other transitions are ignored.
        if (currentState == PlayerState.EnteredWorld && player.SelectedCharacter != null)
        {
            await SendStateAsync(player, requested: false).ConfigureAwait(false);
        }
    }

    public async ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        // Reads the property without assigning it, unlike GetEngine.
        var configuration = Configuration ?? new MarketConfiguration();
        // A MarketNpcNumber of zero or below turns this entry point off, even for an NPC whose
        // number matches.
        if (npc.Definition.Number != configuration.MarketNpcNumber || configuration.MarketNpcNumber <= 0)
        {
            return;
        }

        eventArgs.HasBeenHandled = true;
        await SendStateAsync(player, requested: true).ConfigureAwait(false);
    }

    public async ValueTask SendStateAsync(Player player, bool requested, string? actionResult = null, string? messageEn = null, string? messageVi = null)
    {
        // Without a login there is no ledger account to show, so nothing is sent.
        var login = player.Account?.LoginName;
        if (string.IsNullOrWhiteSpace(login))
        {
            return;
        }

        // Bag items are sent along with the ledger data, keyed by slot, which is what
        // ListItemAsync later receives.
        var items = CollectBagItems(player);
        var json = MarketStateWriter.WriteAccountState(GetEngine(), login, items, DateTime.UtcNow,
            actionResult, messageEn, messageVi);
        // requested is true for NPC talks and action replies and false for the push on entering
        // the world.
        await player.InvokeViewPlugInAsync<IRenvolorMarketViewPlugIn>(p => p.ShowMarketAsync(json, requested)).ConfigureAwait(false);
    }

    public async ValueTask ListItemAsync(Player player, byte slot, MarketCurrency currency, int price)
    {
        // The login owns the listing, the character name is stored with it, and the inventory
        // supplies the item by slot; without any of them nothing happens.
        var login = player.Account?.LoginName;
        var charName = player.SelectedCharacter?.Name;
        if (string.IsNullOrWhiteSpace(login) || string.IsNullOrWhiteSpace(charName) || player.Inventory == null)
        {
            return;
        }

        // Both gates run before the item is looked at; outside a safe zone or without seller
        // access the player only gets a message.
        var engine = GetEngine();
        if (!await EnsureSafeZoneAsync(player, engine).ConfigureAwait(false)
            || !await EnsureAccessAsync(player, engine, login).ConfigureAwait(false))
        {
            return;
        }

        var item = player.Inventory.GetItem(slot);
        // Slots below EquippableSlotsCount are worn items and slots from FirstStoreItemSlotIndex
        // up belong to the personal store, so only the bag range in between can be listed, the
        // same range CollectBagItems offers.
        if (item?.Definition == null || slot < InventoryConstants.EquippableSlotsCount ||
            slot >= InventoryConstants.FirstStoreItemSlotIndex)
        {
            await NotifyAsync(player, "MissingItem", "Pick an item inside your bag (not equipped).", "Hãy chọn vật phẩm trong túi đồ.").ConfigureAwait(false);
            return;
        }

        // An item refused by the account-safety lock or the escrow cooldown stays in the bag, and
        // only the state is refreshed, with no market message of its own.
        if (AccountSafetyPlugIn.Get(player.GameContext) is { } safety && await safety.RefuseLockedItemAsync(player, item).ConfigureAwait(false))
        {
            await SendStateAsync(player, requested: true).ConfigureAwait(false);
            return;
        }
        if (await EscrowContractsPlugIn.RefuseCooldownItemAsync(player, item).ConfigureAwait(false))
        {
            await SendStateAsync(player, requested: true).ConfigureAwait(false);
            return;
        }

        // Check the listing fee first; the ledger row exists only once the
        // item is held, so a failed hold never leaves a listing behind.
        var fee = Math.Max(0, engine.Configuration.ListingZenFee);
        // A negative configured fee is clamped to 0, and 0 skips the charge; this check only
        // avoids holding the item when the player clearly cannot pay, and the real debit happens
        // later.
        if (fee > 0 && player.Money < fee)
        {
            await NotifyAsync(player, "NotEnoughZen", $"Need {fee:N0} Zen listing fee.", $"Cần {fee:N0} Zen phí đăng bán.").ConfigureAwait(false);
            return;
        }

        // The snapshot is read from the bag item before it is handed to HoldAsync.
        var snapshot = SnapshotFromItem(item);
        var held = await HeldItems.HoldAsync(player, item).ConfigureAwait(false);
        // An empty id counts as failure because GiveItemAsync treats an empty StorageId as a
        // never-banked item and would build a fresh copy instead of returning this one.
        if (held == null || held.Id == Guid.Empty)
        {
            await NotifyAsync(player, "ListFailed", "The item could not be listed; it stays in your bag.", "Không thể đăng bán; vật phẩm vẫn ở trong túi đồ.").ConfigureAwait(false);
            return;
        }

        // The held copy's id ties the ledger row to the stored item, so a later buy or claim hands
        // over this exact item.
        snapshot.StorageId = held.Id;
        // CreateListing applies the engine's rules (bans, enabled currencies, price, per-seller
        // limit) and yields a listing only on Success.
        var result = engine.CreateListing(login, charName, snapshot, currency, price, DateTime.UtcNow, out var listing);
        if (result != MarketListResult.Success || listing == null)
        {
            // Any refusal returns the held item to the bag before the reason is shown.
            await HeldItems.ReleaseAsync(player, held).ConfigureAwait(false);
            var (textEn, textVi) = result switch
            {
                MarketListResult.ItemBanned => ($"{snapshot.NameEn} is banned from listing on the market.", $"{snapshot.NameVi} nằm trong danh sách cấm rao bán."),
                MarketListResult.CurrencyDisabled => ("That currency is disabled on this server.", "Loại tiền tệ này hiện bị tắt."),
                MarketListResult.InvalidPrice => ("Enter a price greater than 0.", "Giá bán phải lớn hơn 0."),
                MarketListResult.ListingLimitReached => ("You reached the maximum active market listings.", "Bạn đã đạt số lượng tin đăng tối đa."),
                _ => ("Cannot list this item.", "Không thể đăng bán vật phẩm này."),
            };
            // The enum name doubles as the result code sent with the state.
            await NotifyAsync(player, result.ToString(), textEn, textVi).ConfigureAwait(false);
            return;
        }

        // Tracks whether Zen was really taken, so the save-failure path refunds only an actual
        // debit.
        var feePaid = false;
        if (fee > 0)
        {
            feePaid = player.TryRemoveMoney(fee);
            if (!feePaid)
            {
                // Another command spent the Zen between the check and the
                // debit - roll back rather than listing for free.
                engine.WithdrawListing(listing.Id);
                await HeldItems.ReleaseAsync(player, held).ConfigureAwait(false);
                await NotifyAsync(player, "InsufficientFunds", $"Need {fee:N0} Zen listing fee.", $"Cần {fee:N0} Zen phí đăng bán.").ConfigureAwait(false);
                return;
            }
        }

        bool saved;
        try
        {
            // A save that throws is handled like one that returns false, so the rollback below
            // runs in both cases.
            saved = await player.SaveProgressAsync().ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            player.Logger.LogError(exception, "Market: listing {ListingId} couldn't be saved.", listing.Id);
            saved = false;
        }

        if (!saved)
        {
            // The item never reached the bank: the pending listing must not
            // survive or a buyer would buy an item the seller still holds.
            engine.WithdrawListing(listing.Id);
            await HeldItems.ReleaseAsync(player, held).ConfigureAwait(false);
            // The fee goes back only after the item is released, and only when it was actually
            // taken.
            if (feePaid)
            {
                player.TryAddMoney(fee);
            }

            await NotifyAsync(player, "ListFailed", "The item could not be listed; it stays in your bag.", "Không thể đăng bán; vật phẩm vẫn ở trong túi đồ.").ConfigureAwait(false);
            return;
        }

        if (feePaid)
        {
            // The money view is refreshed only after a successful save, so the client never shows
            // a debit that was rolled back.
            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
        }

        await NotifyAsync(player, "Listed",
            $"Listed {snapshot.NameEn} for {price:N0} {currency}!",
            $"Đã đăng bán {snapshot.NameVi} với giá {price:N0} {currency}!").ConfigureAwait(false);
    }

    public async ValueTask BuyAsync(Player player, string listingId)
    {
        var login = player.Account?.LoginName;
        if (string.IsNullOrWhiteSpace(login) || player.Account == null)
        {
            return;
        }

        var engine = GetEngine();
        // Buyers pass the same safe-zone gate but need buyer access instead of seller access.
        if (!await EnsureSafeZoneAsync(player, engine).ConfigureAwait(false)
            || !await EnsureAccessAsync(player, engine, login, seller: false).ConfigureAwait(false))
        {
            return;
        }

        // The claim takes the listing out of play before any money moves, so two buyers cannot
        // both pay for it; a seller's own listing is refused here.
        var claim = engine.TryClaimForBuy(login, listingId, DateTime.UtcNow);
        if (claim.Result != MarketClaimResult.Claimed || claim.Listing == null)
        {
            // Every refusal other than buying one's own listing shares the "sold or removed"
            // message.
            await NotifyAsync(player, claim.Result.ToString(),
                claim.Result == MarketClaimResult.CannotBuyOwnListing ? "You cannot buy your own listing." : "That listing was already sold or removed.",
                claim.Result == MarketClaimResult.CannotBuyOwnListing ? "Bạn không thể mua đồ của chính mình." : "Vật phẩm đã có người mua hoặc bị hủy.").ConfigureAwait(false);
            return;
        }

        var listing = claim.Listing;
        // TryPayBuyerAsync saves before returning true; on failure the claimed listing is put back
        // so others can buy it.
        if (!await TryPayBuyerAsync(player, listing.Currency, listing.Price).ConfigureAwait(false))
        {
            engine.RestoreClaimedListing(listing);
            await NotifyAsync(player, "InsufficientFunds",
                $"Not enough {listing.Currency} ({listing.Price:N0} needed).",
                $"Không đủ {listing.Currency} (cần {listing.Price:N0}).").ConfigureAwait(false);
            return;
        }

        // Coin sales pay the seller's net share right away.
        if (listing.Currency != MarketCurrency.Zen && claim.NetAmount > 0)
        {
            // Any currency other than the two WCoin kinds pays in DarkCoin, the same mapping
            // TryPayBuyerAsync charges with.
            var sellerCoin = listing.Currency switch
            {
                MarketCurrency.WCoinC => CashShopCoinType.CashC,
                MarketCurrency.WCoinP => CashShopCoinType.CashP,
                _ => CashShopCoinType.DarkCoin,
            };
            // Through the idempotent grant pipeline with the listing id as the
            // reference: an interrupted finalisation can never pay the seller
            // twice - the SAME reference replays as "already paid".
            if (!await MissionCoinGranter.GrantAsync(player.GameContext, new CoinGrant(
                    listing.SellerLogin, sellerCoin, claim.NetAmount,
                    CashShopBalanceReceipt.Describe(CashShopBalanceReason.MarketSale),
                    "market:" + listing.Id), "RENVOLOR Item Market").ConfigureAwait(false))
            {
                // A failed grant does not undo the purchase: the buyer has paid and still receives
                // the item, and the log names the reference needed to pay the seller by hand.
                player.Logger.LogError("Market: the seller {Seller} was not paid {Amount} {Coin} for listing {ListingId}; grant it by hand with the reference market:{ListingId}.",
                    listing.SellerLogin, claim.NetAmount, sellerCoin, listing.Id, listing.Id);
            }
        }

        // Zen sales do not pay the seller here; FinalizePurchase is told to queue a Zen payout,
        // which the seller's ClaimAsync later adds to their money.
        bool delivered;
        try
        {
            delivered = await GiveItemAsync(player, listing.Item, listing.Id).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            player.Logger.LogError(exception, "Market: listing {ListingId} bought, the item goes to the claim list.", listing.Id);
            delivered = false;
        }

        // The purchase is finalised even when the item was not handed over. enqueueItemDelivery
        // tells the engine that the item is still owed.
        engine.FinalizePurchase(login, claim, source: "game", DateTime.UtcNow, enqueueItemDelivery: !delivered,
            enqueueZenPayout: listing.Currency == MarketCurrency.Zen);

        // The wording says whether the item arrived or was left to be claimed.
        var messageEn = delivered
            ? $"Bought {listing.Item.NameEn} for {listing.Price:N0} {listing.Currency}!"
            : "Bought " + listing.Item.NameEn + "! Bag was full; claim it in the Market window.";
        var messageVi = delivered
            ? $"Đã mua {listing.Item.NameVi} giá {listing.Price:N0} {listing.Currency}!"
            : "Đã mua " + listing.Item.NameVi + "! Túi đồ đầy, hãy nhận ở mục Kho chợ.";
        await NotifyAsync(player, "Bought", messageEn, messageVi).ConfigureAwait(false);
    }

    public async ValueTask CancelAsync(Player player, string listingId)
    {
        var login = player.Account?.LoginName;
        if (string.IsNullOrWhiteSpace(login))
        {
            return;
        }

        // After a successful cancel, ClaimAsync runs so pending deliveries for this login are
        // handed over at once, and its message serves as the reply.
        if (!GetEngine().CancelListing(login, listingId, false, "game", DateTime.UtcNow))
        {
            await NotifyAsync(player, "CancelFailed", "Listing not found or no longer active.", "Không tìm thấy tin đăng.").ConfigureAwait(false);
            return;
        }

        await ClaimAsync(player).ConfigureAwait(false);
    }

    public async ValueTask ClaimAsync(Player player)
    {
        var login = player.Account?.LoginName;
        if (string.IsNullOrWhiteSpace(login))
        {
            return;
        }

        var engine = GetEngine();

        // Items first: a delivery that does not fit STAYS pending instead of
        // being acknowledged into the void.
        var deliveries = engine.PeekDeliveries(login);
        // Deliveries are handled in queue order and stop at the first one that does not fit, so
        // later ones wait too: with three pending and room for one, one is given and bagFull is
        // set.
        var itemsGiven = 0;
        var bagFull = false;
        foreach (var delivery in deliveries)
        {
            if (await GiveItemAsync(player, delivery.Item, delivery.Id).ConfigureAwait(false))
            {
                // Each delivery is completed right after its own item lands, so a later failure in
                // the loop does not hand it out again.
                engine.CompleteDelivery(delivery.Id);
                itemsGiven++;
            }
            else
            {
                bagFull = true;
                break;
            }
        }

        // Zen is added first and the SAVE decides: a save failure takes the
        // Zen back and leaves every payout pending.
        var zenGiven = 0L;
        // Payouts that TryAddMoney refuses stay pending and are left out of the total.
        var paidZenIds = new List<string>();
        foreach (var payout in engine.PeekZenPayouts(login))
        {
            if (player.TryAddMoney(payout.NetZen))
            {
                paidZenIds.Add(payout.Id);
                zenGiven += payout.NetZen;
            }
        }

        // No save happens when no Zen was added; item deliveries above do not trigger a save here.
        if (zenGiven > 0)
        {
            // Payouts are completed only after the save succeeds; on failure all added Zen is
            // taken back in one call.
            if (await player.SaveProgressAsync().ConfigureAwait(false))
            {
                foreach (var id in paidZenIds)
                {
                    engine.CompleteZenPayout(id);
                }
            }
            else
            {
                // The total is capped at int.MaxValue to fit TryRemoveMoney, and zenGiven is reset
                // so the message reports no Zen.
                player.TryRemoveMoney((int)Math.Min(int.MaxValue, zenGiven));
                zenGiven = 0;
            }
        }

        // bagFull picks both the wording and the result code.
        var textEn = bagFull
            ? $"Claimed {itemsGiven} item(s) and {zenGiven:N0} Zen; free more bag space for the rest."
            : $"Claimed {itemsGiven} item(s) and {zenGiven:N0} Zen from escrow.";
        var textVi = bagFull
            ? $"Đã nhận {itemsGiven} vật phẩm và {zenGiven:N0} Zen; hãy dọn thêm túi đồ cho phần còn lại."
            : $"Đã nhận {itemsGiven} vật phẩm và {zenGiven:N0} Zen từ kho chợ.";
        await NotifyAsync(player, bagFull ? "BagFull" : "Claimed", textEn, textVi).ConfigureAwait(false);
    }

    /// <summary>Charge the account's Cash Shop coins to unlock selling or
    /// buying on this market. The flag is kept per account, so a character
    /// switch keeps it.</summary>
    public async ValueTask PayAccessAsync(Player player, bool seller = true)
    {
        // The pattern binds both the account and a non-empty login name; anything else returns
        // silently.
        if (player.Account is not { LoginName: { Length: > 0 } login } account)
        {
            return;
        }

        var engine = GetEngine();
        var configuration = engine.Configuration;
        // This check before the gate answers a repeat request cheaply; the decisive check is
        // repeated under the gate.
        if (seller ? engine.HasAccess(login) : engine.HasBuyerAccess(login))
        {
            await NotifyAsync(player, "AccessPaid", seller ? "Your account can already sell on this market." : "Your account can already buy on this market.",
                seller ? "Tài khoản của bạn đã được bán ở chợ này." : "Tài khoản của bạn đã được mua ở chợ này.").ConfigureAwait(false);
            return;
        }

        // Seller and buyer fees differ, but both are charged in AccessFeeCoinType.
        var fee = seller ? configuration.AccessFee : configuration.BuyerAccessFee;
        // One gate serves all accounts, so access purchases run one at a time across the plug-in
        // instance.
        await _accessGate.WaitAsync().ConfigureAwait(false);
        try
        {
            // Re-check the ledger once the gate is held: a second click that
            // queued behind the first debit must find the paid flag, not
            // charge the coins a second time.
            if (seller ? engine.HasAccess(login) : engine.HasBuyerAccess(login))
            {
                await NotifyAsync(player, "AccessPaid", seller ? "Your account can already sell on this market." : "Your account can already buy on this market.",
                    seller ? "Tài khoản của bạn đã được bán ở chợ này." : "Tài khoản của bạn đã được mua ở chợ này.").ConfigureAwait(false);
                return;
            }

            // Pending coin grants must be spendable BEFORE this handler reads
            // the balance; otherwise a player with exactly the fee could be
            // turned away.
            await player.ApplyPendingCashShopCoinGrantsAsync().ConfigureAwait(false);
            // The balance is read only after pending grants are applied.
            var balance = account.GetCashShopCoins(configuration.AccessFeeCoinType);
            if (balance < fee)
            {
                await NotifyAsync(player, "AccessNotEnough", $"This costs {fee:N0} {configuration.AccessFeeCoinType}; you have {balance:N0}.",
                    $"Cần {fee:N0} {configuration.AccessFeeCoinType}; bạn có {balance:N0}.").ConfigureAwait(false);
                return;
            }

            // The debit and receipt are written in memory first; the save below decides whether
            // they stay.
            account.SetCashShopCoins(configuration.AccessFeeCoinType, balance - fee);
            var receipt = CashShopBalanceReceipt.Record(player.PersistenceContext, account,
                configuration.AccessFeeCoinType, -fee, CashShopBalanceReason.MarketAccess);
            if (!await player.SaveProgressAsync().ConfigureAwait(false))
            {
                // The fee is added back to the current balance and the receipt removed, so the
                // account ends as it was before the attempt.
                account.SetCashShopCoins(configuration.AccessFeeCoinType, account.GetCashShopCoins(configuration.AccessFeeCoinType) + fee);
                await CashShopBalanceReceipt.RemoveAsync(player.PersistenceContext, receipt).ConfigureAwait(false);
                await NotifyAsync(player, "AccessFailed", "The payment couldn't be saved; no coins were taken. Please try again.",
                    "Không lưu được giao dịch, chưa trừ xu. Vui lòng thử lại.").ConfigureAwait(false);
                return;
            }

            // Access is recorded in the ledger only after the coins are saved, so a failed save
            // never grants it.
            engine.GrantAccess(login, seller);
        }
        finally
        {
            // Released in finally so an exception or early return cannot leave later payers
            // waiting on the gate.
            _accessGate.Release();
        }

        // FeePercent is shown with at most one decimal, for example 5 or 7.5.
        var (messageEn, messageVi) = seller
            ? ($"Selling unlocked on this market ({fee:N0} {configuration.AccessFeeCoinType}); you can buy too. Every sale pays a {configuration.FeePercent:0.#}% tax.",
               $"Đã mở quyền bán ở chợ này ({fee:N0} {configuration.AccessFeeCoinType}); bạn cũng mua được. Mỗi lần bán đóng thuế {configuration.FeePercent:0.#}%.")
            : ($"Buying unlocked on this market ({fee:N0} {configuration.AccessFeeCoinType}).",
               $"Đã mở quyền mua ở chợ này ({fee:N0} {configuration.AccessFeeCoinType}).");
        await NotifyAsync(player, "AccessPaid", messageEn, messageVi).ConfigureAwait(false);
    }

    /// <summary>
    /// Has no body; nothing in this class starts on demand.
    /// </summary>
    public void ForceStart()
    {
    }

    /// <summary>
    /// Returns true only when the item reached the bag; false leaves the caller's delivery pending.
    /// </summary>
    private static async ValueTask<bool> GiveItemAsync(Player player, MarketItemSnapshot item, string reference)
    {
        if (item.StorageId == Guid.Empty)
        {
            // A never-banked item has no held copy: deliver a fresh one built
            // from the snapshot.
            return await GiftCodeRewards.GiveGoodsAsync(player, ToOwedReward(item)).ConfigureAwait(false);
        }

        // Any result other than Given counts as not delivered; Gone is singled out only to log it.
        var outcome = await HeldItems.GiveAsync(player, item.StorageId).ConfigureAwait(false);
        if (outcome == HeldItems.GiveResult.Gone)
        {
            // Storage lost the held copy.
            player.Logger.LogWarning("Market: the held item of {Reference} (storage {StorageId}) was not found.", reference, item.StorageId);
            return false;
        }

        return outcome == HeldItems.GiveResult.Given;
    }

    /// <summary>Builds a one-item reward from the snapshot, item level and
    /// durability included.</summary>
    private static GiftCodeOwedReward ToOwedReward(MarketItemSnapshot item) => new()
    {
        Items = [new GiftCodeItem
        {
            // Count is fixed at 1 and the snapshot fields map one to one; the storage id plays no
            // part.
            Group = item.Group, Number = item.Number, Level = item.Level,
            Durability = item.Durability, Count = 1,
            Skill = item.Skill, Luck = item.Luck, OptionLevel = item.OptionLevel,
            ExcellentOptions = item.ExcellentOptions,
        }],
    };

    private static List<(byte Slot, MarketItemSnapshot Item)> CollectBagItems(Player player)
    {
        // Returns an empty list when the player has no inventory.
        var result = new List<(byte, MarketItemSnapshot)>();
        if (player.Inventory == null)
        {
            return result;
        }

        foreach (var item in player.Inventory.Items)
        {
            // Only plain bag cells may be listed: equipped items and the
            // personal store slots are left out.
            if (item.ItemSlot >= InventoryConstants.EquippableSlotsCount &&
                item.ItemSlot < InventoryConstants.FirstStoreItemSlotIndex &&
                item.Definition != null)
            {
                result.Add((item.ItemSlot, SnapshotFromItem(item)));
            }
        }

        // Sorted by slot so the client gets a stable order.
        return result.OrderBy(x => x.Item1).ToList();
    }

    /// <summary>
    /// Charges the buyer and saves; it returns false with the charge undone when funds are short or
    /// the save fails, so the caller only has to restore the listing.
    /// </summary>
    private static async ValueTask<bool> TryPayBuyerAsync(Player player, MarketCurrency currency, int price)
    {
        // Zen comes from the character's money; coins come from the account's Cash Shop balance.
        if (currency == MarketCurrency.Zen)
        {
            if (!player.TryRemoveMoney(price))
            {
                return false;
            }

            if (!await player.SaveProgressAsync().ConfigureAwait(false))
            {
                player.TryAddMoney(price);
                return false;
            }

            return true;
        }

        var account = player.Account;
        if (account == null)
        {
            return false;
        }

        // Pending coin grants are applied first so recently granted coins count toward the
        // balance.
        await player.ApplyPendingCashShopCoinGrantsAsync().ConfigureAwait(false);
        var coinType = currency switch
        {
            MarketCurrency.WCoinC => CashShopCoinType.CashC,
            MarketCurrency.WCoinP => CashShopCoinType.CashP,
            _ => CashShopCoinType.DarkCoin,
        };
        var balance = account.GetCashShopCoins(coinType);
        if (balance < price)
        {
            return false;
        }

        account.SetCashShopCoins(coinType, balance - price);
        var receipt = CashShopBalanceReceipt.Record(player.PersistenceContext, account, coinType, -price, CashShopBalanceReason.MarketPurchase);
        if (!await player.SaveProgressAsync().ConfigureAwait(false))
        {
            // Restores the balance read before the debit rather than adding the price back.
            account.SetCashShopCoins(coinType, balance);
            await CashShopBalanceReceipt.RemoveAsync(player.PersistenceContext, receipt).ConfigureAwait(false);
            return false;
        }

        return true;
    }

    /// <summary>Listing and buying are paid actions; this explains the gate
    /// before any item leaves the bag.</summary>
    private async ValueTask<bool> EnsureAccessAsync(Player player, MarketEngine engine, string login, bool seller = true)
    {
        // Seller or buyer access is read from the engine ledger for this login.
        if (seller ? engine.HasAccess(login) : engine.HasBuyerAccess(login))
        {
            return true;
        }

        var configuration = engine.Configuration;
        var (en, vi) = seller
            ? ($"Unlock selling first: a one-off {configuration.AccessFee:N0} {configuration.AccessFeeCoinType} for your account on this season's market.",
               $"Hãy mở quyền bán trước: phí một lần {configuration.AccessFee:N0} {configuration.AccessFeeCoinType} cho tài khoản ở chợ season này.")
            : ($"Unlock buying first: a one-off {configuration.BuyerAccessFee:N0} {configuration.AccessFeeCoinType} for your account on this season's market.",
               $"Hãy mở quyền mua trước: phí một lần {configuration.BuyerAccessFee:N0} {configuration.AccessFeeCoinType} cho tài khoản ở chợ season này.");
        await NotifyAsync(player, "AccessRequired", en, vi).ConfigureAwait(false);
        return false;
    }

    private async ValueTask<bool> EnsureSafeZoneAsync(Player player, MarketEngine engine)
    {
        // With SafeZoneOnly off, or when the player is on no map, the check passes.
        if (!engine.Configuration.SafeZoneOnly || player.CurrentMap == null)
        {
            return true;
        }

        // The player's tile is looked up in the map's safe-zone grid by X and Y.
        if (player.CurrentMap.Terrain.SafezoneMap[player.Position.X, player.Position.Y])
        {
            return true;
        }

        await NotifyAsync(player, "NotInSafeZone", "Enter a town safe zone to list or buy market items.", "Hãy vào vùng an toàn trong thành để đăng/mua đồ trên chợ.").ConfigureAwait(false);
        return false;
    }

    /// <summary>
    /// Shows the message in Vietnamese when the player's culture language is vi and in English
    /// otherwise, then resends the whole state with both texts and the code, so every action's
    /// reply also refreshes the market view.
    /// </summary>
    private async ValueTask NotifyAsync(Player player, string code, string en, string vi)
    {
        var isVi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
        await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(isVi ? vi : en, MessageType.Information)).ConfigureAwait(false);
        await SendStateAsync(player, true, code, en, vi).ConfigureAwait(false);
    }
}
