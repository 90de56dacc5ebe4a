namespace RENVOLOR.GameServer;

using System.Runtime.CompilerServices;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The trade between two players in the world (C1 F2 90 to 94, chosen codes): the request to a player by name and its
/// answer, then each puts items of the inventory and money in, and once both confirmed, the items and the money change
/// their owners. A change of an offer takes back both confirmations; a cancel by either side ends the trade and changes
/// nothing. 001 has no trade packet, so each step is told to both as a line starting "trade:". The exchange is written
/// into the activity log and the account safety's trade history, and tells the item traded plug-ins.
/// </summary>
public sealed partial class PacketHandler
{
    private static readonly ConditionalWeakTable<Player, Trade> Trades = new();

    private void AddTradeAndStoreHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        handlers[(TradeAndStoreRequestRef.Code, TradeAndStoreRequestRef.TradeRequest)] = (player, packet) => Read(packet, (value, amount, name) => RequestTradeAsync(player, name));
        handlers[(TradeAndStoreRequestRef.Code, TradeAndStoreRequestRef.TradeResponse)] = (player, packet) => Read(packet, (value, amount, name) => AnswerTradeAsync(player, name, value == 1));
        handlers[(TradeAndStoreRequestRef.Code, TradeAndStoreRequestRef.TradeItem)] = (player, packet) => Read(packet, (value, amount, name) => PutItemAsync(player, value));
        handlers[(TradeAndStoreRequestRef.Code, TradeAndStoreRequestRef.TradeMoney)] = (player, packet) => Read(packet, (value, amount, name) => PutMoneyAsync(player, amount));
        handlers[(TradeAndStoreRequestRef.Code, TradeAndStoreRequestRef.TradeButton)] = (player, packet) => Read(packet, (value, amount, name) => value == 1 ? ConfirmTradeAsync(player) : CancelTradeAsync(player));
        this.AddStoreHandlers(handlers);
    }

    private static ValueTask Read(Memory<byte> packet, Func<byte, uint, string, ValueTask> handle)
    {
        if (packet.Length < TradeAndStoreRequestRef.Length)
        {
            return ValueTask.CompletedTask;
        }

        TradeAndStoreRequestRef request = packet.Span;
        return handle(request.Value, request.Amount, request.PlayerName);
    }

    private static async ValueTask RequestTradeAsync(Player player, string name)
    {
        if (await ArenaRules.RefuseAsync(player, ArenaRules.Action.Trade).ConfigureAwait(false))
        {
            return;
        }

        if (player.PlayerState.CurrentState != PlayerState.EnteredWorld || await RefuseWithoutPinAsync(player, SafetyAction.Trade).ConfigureAwait(false))
        {
            return;
        }

        if (player.GameContext.GetPlayerByCharacterName(name) is not { } partner || partner == player || partner is not RemotePlayer
            || IsTrading(player) || IsTrading(partner))
        {
            await player.ShowBlueMessageAsync($"trade: {name} can't trade now").ConfigureAwait(false);
            return;
        }

        var trade = new Trade(player, partner);
        Trades.AddOrUpdate(player, trade);
        Trades.AddOrUpdate(partner, trade);
        await partner.ShowBlueMessageAsync($"trade: {player.Name} asks to trade").ConfigureAwait(false);
        await player.ShowBlueMessageAsync($"trade: asked {partner.Name}").ConfigureAwait(false);
    }

    /// <summary>Whether the player trades or was asked for a trade; a trade whose other side left counts no more.</summary>
    private static bool IsTrading(Player player)
        => Trades.TryGetValue(player, out var trade) && new[] { trade.Requester, trade.Partner }.All(p => p.PlayerState.CurrentState == PlayerState.EnteredWorld);

    private static async ValueTask AnswerTradeAsync(Player player, string name, bool accept)
    {
        if (!Trades.TryGetValue(player, out var trade) || trade.Started || trade.Partner != player || !string.Equals(trade.Requester.Name, name, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        if (!accept || await RefuseWithoutPinAsync(player, SafetyAction.Trade).ConfigureAwait(false))
        {
            await EndAsync(trade, $"trade: {player.Name} refused").ConfigureAwait(false);
            return;
        }

        trade.Started = true;
        await TellBothAsync(trade, $"trade: {trade.Requester.Name} and {trade.Partner.Name} trade").ConfigureAwait(false);
    }

    private static async ValueTask PutItemAsync(Player player, byte slot)
    {
        if (!Trades.TryGetValue(player, out var trade) || !trade.Started || slot < InventoryConstants.EquippableSlotsCount
            || player.Inventory?.GetItem(slot) is not { } item || trade.Offers[player].Items.Contains(item))
        {
            return;
        }

        if (AccountSafetyPlugIn.Get(player.GameContext) is { } safety && await safety.RefuseLockedItemAsync(player, item).ConfigureAwait(false))
        {
            return;
        }

        trade.Offers[player].Items.Add(item);
        await ChangedAsync(trade, $"trade: {player.Name} puts {AccountSafetyPlugIn.Describe(item)}").ConfigureAwait(false);
    }

    private static async ValueTask PutMoneyAsync(Player player, uint amount)
    {
        if (!Trades.TryGetValue(player, out var trade) || !trade.Started || amount > player.Money)
        {
            return;
        }

        trade.Offers[player].Money = (int)amount;
        await ChangedAsync(trade, $"trade: {player.Name} puts {amount} zen").ConfigureAwait(false);
    }

    private static async ValueTask CancelTradeAsync(Player player)
    {
        if (Trades.TryGetValue(player, out var trade))
        {
            await EndAsync(trade, $"trade: cancelled by {player.Name}").ConfigureAwait(false);
        }
    }

    private static async ValueTask ConfirmTradeAsync(Player player)
    {
        if (!Trades.TryGetValue(player, out var trade) || !trade.Started)
        {
            return;
        }

        trade.Offers[player].Confirmed = true;
        await TellBothAsync(trade, $"trade: {player.Name} confirms").ConfigureAwait(false);

        // Both sides may confirm at once; only the one which takes the trade out of the table exchanges.
        if (trade.Offers.Values.All(o => o.Confirmed) && Trades.Remove(trade.Requester))
        {
            var done = await ExchangeAsync(trade).ConfigureAwait(false);
            await EndAsync(trade, done ? "trade: done" : "trade: failed, nothing changed").ConfigureAwait(false);
            foreach (var side in trade.Offers.Keys.Where(_ => done))
            {
                await side.InvokeViewPlugInAsync<IUpdateInventoryListPlugIn>(p => p.UpdateInventoryListAsync()).ConfigureAwait(false);
                await side.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
            }
        }
    }

    /// <summary>Gives each side what the other put in, or, if anything of it is gone or doesn't fit, nothing at all.</summary>
    private static async ValueTask<bool> ExchangeAsync(Trade trade)
    {
        var (a, b) = (trade.Requester, trade.Partner);
        var (offerA, offerB) = (trade.Offers[a], trade.Offers[b]);
        if (a.Inventory is not { } inventoryA || b.Inventory is not { } inventoryB
            || b.PlayerState.CurrentState != PlayerState.EnteredWorld || a.PlayerState.CurrentState != PlayerState.EnteredWorld
            || offerA.Items.Except(inventoryA.Items).Any() || offerB.Items.Except(inventoryB.Items).Any()
            || offerA.Money > a.Money || offerB.Money > b.Money
            || (long)a.Money - offerA.Money + offerB.Money > a.GameContext.Configuration.MaximumInventoryMoney
            || (long)b.Money - offerB.Money + offerA.Money > b.GameContext.Configuration.MaximumInventoryMoney)
        {
            return false;
        }

        // The items change their persistence context below, so those not yet saved are saved first.
        await a.SaveProgressAsync().ConfigureAwait(false);
        await b.SaveProgressAsync().ConfigureAwait(false);
        var slots = offerA.Items.Concat(offerB.Items).ToDictionary(i => i, i => i.ItemSlot);
        foreach (var (item, owner) in offerA.Items.Select(i => (i, inventoryA)).Concat(offerB.Items.Select(i => (i, inventoryB))))
        {
            await owner.RemoveItemAsync(item).ConfigureAwait(false);
        }

        ChangeOwner(a, b, offerA.Items.Select(i => (i, slots[i])));
        ChangeOwner(b, a, offerB.Items.Select(i => (i, slots[i])));
        var added = new List<(Item Item, IStorage Storage)>();
        foreach (var (item, target) in offerA.Items.Select(i => (i, inventoryB)).Concat(offerB.Items.Select(i => (i, inventoryA))))
        {
            if (!await target.AddItemAsync(item).ConfigureAwait(false))
            {
                foreach (var (placed, storage) in added)
                {
                    await storage.RemoveItemAsync(placed).ConfigureAwait(false);
                }

                ChangeOwner(b, a, offerA.Items.Select(i => (i, slots[i])));
                ChangeOwner(a, b, offerB.Items.Select(i => (i, slots[i])));
                foreach (var (back, owner) in offerA.Items.Select(i => (i, inventoryA)).Concat(offerB.Items.Select(i => (i, inventoryB))))
                {
                    await owner.AddItemAsync(slots[back], back).ConfigureAwait(false);
                }

                return false;
            }

            added.Add((item, target));
        }

        a.TryRemoveMoney(offerA.Money);
        b.TryRemoveMoney(offerB.Money);
        a.TryAddMoney(offerB.Money);
        b.TryAddMoney(offerA.Money);
        await a.SaveProgressAsync().ConfigureAwait(false);
        await b.SaveProgressAsync().ConfigureAwait(false);

        var traded = a.GameContext.PlugInManager.GetPlugInPoint<IItemTradedToOtherPlayerPlugIn>();
        offerA.Items.ForEach(item => traded?.ItemTraded(a, b, item));
        offerB.Items.ForEach(item => traded?.ItemTraded(b, a, item));
        ActivityLogPlugIn.Get(a.GameContext)?.RecordTrade(a, b, offerA.Items, offerB.Items, offerA.Money, offerB.Money);
        if (AccountSafetyPlugIn.Get(a.GameContext)?.GetEngine() is { } engine)
        {
            engine.RecordTrade(a.Account?.LoginName ?? string.Empty, SafetyEntry(a, b, offerA, offerB), DateTime.UtcNow);
            engine.RecordTrade(b.Account?.LoginName ?? string.Empty, SafetyEntry(b, a, offerB, offerA), DateTime.UtcNow);
        }

        return true;
    }

    /// <summary>
    /// The items change their persistence context with their owner, so the new owner's save keeps them: each is attached
    /// with the slot it was saved at, so that its new slot counts as a change, and while it lies in no storage: a context
    /// which found it in its owner's storage before would take the new owner for the saved one.
    /// </summary>
    private static void ChangeOwner(Player from, Player to, IEnumerable<(Item Item, byte SavedSlot)> items)
    {
        foreach (var (item, savedSlot) in items)
        {
            var slot = item.ItemSlot;
            item.ItemSlot = savedSlot;
            from.PersistenceContext.Detach(item);
            to.PersistenceContext.Attach(item);
            item.ItemSlot = slot;
        }
    }

    private static SafetyTradeEntry SafetyEntry(Player player, Player partner, Offer gave, Offer got) => new()
    {
        Character = player.Name,
        Partner = partner.Name,
        PartnerLogin = partner.Account?.LoginName ?? string.Empty,
        Gave = gave.Items.Select(AccountSafetyPlugIn.Describe).ToList(),
        Got = got.Items.Select(AccountSafetyPlugIn.Describe).ToList(),
        ZenGave = gave.Money,
        ZenGot = got.Money,
    };

    private static async ValueTask<bool> RefuseWithoutPinAsync(Player player, SafetyAction action)
        => AccountSafetyPlugIn.Get(player.GameContext) is { } safety && await safety.RefuseWithoutPinAsync(player, action).ConfigureAwait(false);

    private static async ValueTask ChangedAsync(Trade trade, string line)
    {
        foreach (var offer in trade.Offers.Values)
        {
            offer.Confirmed = false;
        }

        await TellBothAsync(trade, line).ConfigureAwait(false);
    }

    private static async ValueTask EndAsync(Trade trade, string line)
    {
        Trades.Remove(trade.Requester);
        Trades.Remove(trade.Partner);
        await TellBothAsync(trade, line).ConfigureAwait(false);
    }

    private static async ValueTask TellBothAsync(Trade trade, string line)
    {
        await trade.Requester.ShowBlueMessageAsync(line).ConfigureAwait(false);
        await trade.Partner.ShowBlueMessageAsync(line).ConfigureAwait(false);
    }

    /// <summary>A trade between the requester and its partner, with what each puts in.</summary>
    private sealed class Trade(Player requester, Player partner)
    {
        public Player Requester { get; } = requester;

        public Player Partner { get; } = partner;

        public bool Started { get; set; }

        public Dictionary<Player, Offer> Offers { get; } = new() { [requester] = new(), [partner] = new() };
    }

    /// <summary>The items and money one side puts into the trade, and whether it confirmed them.</summary>
    private sealed class Offer
    {
        public List<Item> Items { get; } = [];

        public int Money { get; set; }

        public bool Confirmed { get; set; }
    }
}
