/*
 * Runs the personal store: its owner opens or closes it, and other players view it or buy one item
 * from a slot. Each request packet is parsed by Read and goes to OpenStoreAsync, ViewStoreAsync or
 * BuyAsync. A store's StoreLock is the state these share: opening or closing and a whole purchase
 * run under it, so a close waits for a purchase in progress. A purchase saves both players, takes
 * the payment through the price's exchange, moves the item, saves again, then notifies. Every
 * answer is a blue message line.
 */
namespace RENVOLOR.GameServer;

using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.PlayerShopCurrencies;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The personal store (C1 F2 95 to 97, chosen codes): its owner opens it with at least one priced item (the prices come
/// from the /shopprice command) and closes it; another player looks at it and buys an item of a slot, paid through the
/// exchange of the item's price (Zen, items or coins). The purchase is written into the activity log and tells the item
/// sold plug-ins. An offline trader whose store is sold out stops when its offline trade says so.
/// 001 has no packet for the store, so the answers are lines starting "store".
/// </summary>
public sealed partial class PacketHandler
{
    private void AddStoreHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        // Value 1 opens the store; any other value closes it.
        handlers[(TradeAndStoreRequestRef.Code, TradeAndStoreRequestRef.StoreOpen)] = (player, packet) => Read(packet, (value, amount, name) => OpenStoreAsync(player, value == 1));
        handlers[(TradeAndStoreRequestRef.Code, TradeAndStoreRequestRef.StoreView)] = (player, packet) => Read(packet, (value, amount, name) => ViewStoreAsync(player, name));
        // Value carries the store slot, counted from the first store slot.
        handlers[(TradeAndStoreRequestRef.Code, TradeAndStoreRequestRef.StoreBuy)] = (player, packet) => Read(packet, (value, amount, name) => BuyAsync(player, name, value));
    }

    private static async ValueTask OpenStoreAsync(Player player, bool open)
    {
        // A player without shop storage gets no answer at all.
        if (player.ShopStorage is not { } store)
        {
            return;
        }

        // Only opening is checked, so a store can always be closed, even in the arena or without a
        // PIN.
        if (open)
        {
            if (await ArenaRules.RefuseAsync(player, ArenaRules.Action.Store).ConfigureAwait(false)
                || await RefuseWithoutPinAsync(player, SafetyAction.PersonalStore).ConfigureAwait(false))
            {
                return;
            }

            // Items without a price can't be bought, so a store holding only unpriced items counts
            // as empty.
            if (!store.Items.Any(i => i.GetStorePrice() is not null))
            {
                await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PlayerShopIsEmpty)).ConfigureAwait(false);
                return;
            }
        }

        using (await store.StoreLock.LockAsync().ConfigureAwait(false))
        {
            store.StoreOpen = open;
        }

        await player.ShowBlueMessageAsync($"store: {(open ? "open" : "closed")}; {DescribeStore(store)}").ConfigureAwait(false);
    }

    private static async ValueTask ViewStoreAsync(Player player, string name)
    {
        var store = player.GameContext.GetPlayerByCharacterName(name)?.ShopStorage;
        // An unknown name and a closed store give the same "closed" answer.
        await player.ShowBlueMessageAsync($"store of {name}: {(store?.StoreOpen == true ? DescribeStore(store) : "closed")}").ConfigureAwait(false);
    }

    private static async ValueTask BuyAsync(Player buyer, string name, byte storeSlot)
    {
        // Returns silently for an unknown seller, a seller without a store, a purchase from
        // oneself, or a buyer without an inventory.
        if (buyer.GameContext.GetPlayerByCharacterName(name) is not { ShopStorage: { } store } seller || seller == buyer || buyer.Inventory is not { } inventory)
        {
            return;
        }

        using (await store.StoreLock.LockAsync().ConfigureAwait(false))
        {
            // A store slot of 2 reads the item at FirstStoreItemSlotIndex + 2.
            if (!store.StoreOpen || store.GetItem((byte)(InventoryConstants.FirstStoreItemSlotIndex + storeSlot)) is not { } item || item.GetStorePrice() is not { } price)
            {
                await buyer.ShowBlueMessageAsync($"store of {name}: nothing for sale in slot {storeSlot}").ConfigureAwait(false);
                return;
            }

            // Space is found before anything is paid, so a full inventory costs the buyer nothing.
            if (inventory.CheckInvSpace(item) is not { } slot)
            {
                await buyer.ShowBlueMessageAsync("store: your inventory is full").ConfigureAwait(false);
                return;
            }

            // The items change their persistence context below, so those not yet saved are saved first.
            await seller.SaveProgressAsync().ConfigureAwait(false);
            await buyer.SaveProgressAsync().ConfigureAwait(false);
            var exchange = ShopPrices.GetExchange(price.Kind);
            // Payment items are moved into the seller's persistence context while they lie in no storage, as by ChangeOwner.
            var purchase = new ShopPurchase(buyer, seller, price, seller.PersistenceContext);
            // TryPayAsync runs only after CheckFunds succeeded; either result decides the message
            // below.
            var result = exchange.CheckFunds(buyer, price);
            if (result == ShopPaymentResult.Success)
            {
                result = await exchange.TryPayAsync(purchase).ConfigureAwait(false);
            }

            if (result != ShopPaymentResult.Success)
            {
                await (result switch
                {
                    ShopPaymentResult.LackOfCurrency => buyer.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PlayerShopNotEnoughCurrency)),
                    ShopPaymentResult.ExactAmountNotPayable => buyer.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PlayerShopItemPriceNotPayableExactly)),
                    _ => buyer.ShowBlueMessageAsync($"store: the purchase failed ({result})"),
                }).ConfigureAwait(false);
                return;
            }

            await store.RemoveItemAsync(item).ConfigureAwait(false);
            // The item was just saved at its current slot, so that slot is the saved one it is
            // attached with.
            ChangeOwner(seller, buyer, [(item, item.ItemSlot)]);
            // The price is cleared so the item isn't priced in the buyer's inventory.
            item.SetStorePrice(null);
            await inventory.AddItemAsync(slot, item).ConfigureAwait(false);
            // Saving again writes the payment and the item's new owner for both players.
            await seller.SaveProgressAsync().ConfigureAwait(false);
            await buyer.SaveProgressAsync().ConfigureAwait(false);

            await exchange.NotifyBuyerAsync(purchase).ConfigureAwait(false);
            await exchange.NotifySellerAsync(purchase).ConfigureAwait(false);
            await buyer.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);
            // Only a Zen price is logged as an amount; other prices pass 0 and their text.
            ActivityLogPlugIn.Get(buyer.GameContext)?.RecordPersonalStore(seller, buyer, item, price.Kind == ShopPriceKind.Zen ? price.Amount : 0, price.Kind == ShopPriceKind.Zen ? null : PriceText(price));
            buyer.GameContext.PlugInManager.GetPlugInPoint<IItemSoldToOtherPlayerPlugIn>()?.ItemSold(seller, item, buyer);
            // The same line goes to both buyer and seller.
            var line = $"store: {buyer.Name} bought {AccountSafetyPlugIn.Describe(item)} from {seller.Name} for {PriceText(price)}";
            await buyer.ShowBlueMessageAsync(line).ConfigureAwait(false);
            await seller.ShowBlueMessageAsync(line).ConfigureAwait(false);
        }

        // Runs after the lock is released; an offline seller with StopWhenSoldOut stops once its
        // store holds no items.
        if (seller is OfflinePlayer { StopWhenSoldOut: true } offline && !store.Items.Any())
        {
            await seller.GameContext.OfflinePlayerManager.StopAsync(offline.AccountLoginName).ConfigureAwait(false);
        }
    }

    private static string DescribeStore(IShopStorage store)
        => store.Items.Any()
            ? string.Join("; ", store.Items.OrderBy(i => i.ItemSlot).Select(i => $"slot {i.ItemSlot - InventoryConstants.FirstStoreItemSlotIndex} {AccountSafetyPlugIn.Describe(i)} for {(i.GetStorePrice() is { } price ? PriceText(price) : "no price")}"))
            : "empty";

    private static string PriceText(ShopPrice price)
        => $"{price.Amount} {price.PriceItem?.Name.ValueInNeutralLanguage ?? price.CoinType?.ToString() ?? "zen"}";
}
