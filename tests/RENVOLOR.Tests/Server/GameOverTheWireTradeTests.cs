/*
 * Plays trade between players, the personal store with several price currencies, and the offline
 * trader through game clients on the shared fixture server. Each test activates and configures its
 * plug-in on the game context first, then lets the players enter the world. GiveAsync places Gems
 * straight into a server-side inventory or shop storage. The checks cover client messages, live
 * player state and, after LeaveAsync has waited for the save, the stored or relogged state.
 * Relogging shows that slots, levels and paid items were persisted, not only changed in memory.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlayerShopCurrencies;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.GameLogic.PlugIns.OfflineTrade;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;

/// <summary>
/// The trade between players, the personal store and the offline trader over the wire, as
/// <see cref="GameOverTheWireTests"/> starts the server.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireTradeTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    /// <summary>
    /// Reuses the shared helpers on the same fixture server.
    /// </summary>
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task AnItemIsTradedForMoneyAfterACancelledTradeChangedNothing()
    {
        var context = this._wire.GameServer.Context;
        context.PlugInManager.ActivatePlugIn(typeof(AccountSafetyPlugIn).GUID);
        // The trade history is written to a unique temp file; its engine is queried after the
        // trade.
        AccountSafetyPlugIn.Get(context)!.Configuration = new AccountSafetyConfiguration { FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json") };
        await using var giver = await this._wire.EnterWorldAsync("giver", "Giver");
        await using var taker = await this._wire.EnterWorldAsync("taker", "Taker");
        foreach (var client in new[] { giver, taker })
        {
            // Lets the starter kit's money line pass, so the money values read later already
            // include it.
            await GameOverTheWireTests.WaitForStarterKitAsync(client);
        }

        // The Gem at slot 12 is offered in both trades; it still being there for the second trade
        // shows the cancelled one changed nothing.
        await this.GiveAsync("Giver", 12);

        await giver.SendStepAsync("trade:Taker");
        Assert.Equal("Message (1): trade: Giver asks to trade", await ReceiveAsync(taker, "Message (1): trade"));
        await taker.SendStepAsync("tradeanswer:Giver:1");
        await ReceiveAsync(giver, "Message (1): trade: Giver and Taker trade");
        await giver.SendStepAsync("tradeitem:12");
        Assert.Equal("Message (1): trade: Giver puts Gem", await ReceiveAsync(taker, "Message (1): trade: Giver puts"));
        await taker.SendStepAsync("tradecancel");
        Assert.Equal("Message (1): trade: cancelled by Taker", await ReceiveAsync(giver, "Message (1): trade: cancelled"));

        await giver.SendStepAsync("trade:Taker");
        await ReceiveAsync(taker, "Message (1): trade: Giver asks");
        await taker.SendStepAsync("tradeanswer:Giver:1");
        await ReceiveAsync(giver, "Message (1): trade: Giver and Taker trade");
        await giver.SendStepAsync("tradeitem:12");
        await taker.SendStepAsync("trademoney:1000");
        await ReceiveAsync(giver, "Message (1): trade: Taker puts 1000 zen");
        // Read just before confirming: afterwards the giver should have 1000 more zen and the
        // taker 1000 less.
        var (giverMoney, takerMoney) = ((await this._wire.PlayerAsync("Giver")).Money, (await this._wire.PlayerAsync("Taker")).Money);
        await giver.SendStepAsync("tradeconfirm");
        await taker.SendStepAsync("tradeconfirm");

        Assert.Equal("Message (1): trade: done", await ReceiveAsync(giver, "Message (1): trade: done"));
        Assert.Equal("Message (4): inventory: empty", await ReceiveAsync(giver, "Message (4): inventory"));
        await ReceiveAsync(giver, $"Message (4): money: {giverMoney + 1000}");
        Assert.Equal("Message (4): inventory: slot 12 Gem +0, durability 1", await ReceiveAsync(taker, "Message (4): inventory"));
        await ReceiveAsync(taker, $"Message (4): money: {takerMoney - 1000}");
        // Exactly one trade is recorded for the taker, with the Gem received and 1000 zen given.
        var trade = Assert.Single(AccountSafetyPlugIn.Get(context)!.GetEngine().Trades("taker", 10));
        Assert.Equal(("Giver", "Gem", 1000L), (trade.Partner, Assert.Single(trade.Got), trade.ZenGave));
        // A new player context reads what was persisted: the taker's one Gem.
        using var stored = context.PersistenceContextProvider.CreateNewPlayerContext(context.Configuration);
        Assert.Single((await stored.GetAccountByLoginNameAsync("taker"))!.Characters.Single().Inventory!.Items);

        // A swap in which each item lands at the slot number it had: after both relog, each holds the other's item.
        await this.GiveAsync("Giver", 12);
        (await this._wire.PlayerAsync("Giver")).Inventory!.GetItem(12)!.Level = 1;
        // The giver's Gem at slot 12, now level 1, is offered against the taker's level 0 Gem,
        // also at slot 12.
        await giver.SendStepAsync("trade:Taker");
        await ReceiveAsync(taker, "Message (1): trade: Giver asks");
        await taker.SendStepAsync("tradeanswer:Giver:1");
        await ReceiveAsync(giver, "Message (1): trade: Giver and Taker trade");
        await giver.SendStepAsync("tradeitem:12");
        await taker.SendStepAsync("tradeitem:12");
        await ReceiveAsync(taker, "Message (1): trade: Giver puts Gem +1");
        await ReceiveAsync(giver, "Message (1): trade: Taker puts Gem");
        await giver.SendStepAsync("tradeconfirm");
        await taker.SendStepAsync("tradeconfirm");
        await ReceiveAsync(giver, "Message (1): trade: done");
        await ReceiveAsync(taker, "Message (1): trade: done");
        // Waits until both players are saved, so the relogs below load the traded state.
        await this.LeaveAsync(giver, taker);

        await using var giverAgain = await this._wire.EnterWorldAsync("giver", "Giver", create: false);
        await using var takerAgain = await this._wire.EnterWorldAsync("taker", "Taker", create: false);
        // Each player holds one Gem at slot 12 again, but the level shows the items were
        // exchanged.
        Assert.Equal([(12, 0)], (await this._wire.PlayerAsync("Giver")).Inventory!.Items.Select(i => ((int)i.ItemSlot, (int)i.Level)));
        Assert.Equal([(12, 1)], (await this._wire.PlayerAsync("Taker")).Inventory!.Items.Select(i => ((int)i.ItemSlot, (int)i.Level)));
    }

    [DatabaseFact]
    public async Task StoreItemsPricedInZenCoinsAndItemsAreBoughtAndAPriceInAnotherCoinIsRefused()
    {
        var context = this._wire.GameServer.Context;
        context.PlugInManager.ActivatePlugIn(typeof(PlayerShopCurrenciesFeaturePlugIn).GUID);
        // The configuration allows WCoinC, so the wcoinp price below is refused.
        context.FeaturePlugIns.GetPlugIn<PlayerShopCurrenciesFeaturePlugIn>()!.Configuration = new PlayerShopCurrenciesConfiguration { IsWCoinCAllowed = true };
        await using var seller = await this._wire.EnterWorldAsync("seller", "Seller");
        await using var buyer = await this._wire.EnterWorldAsync("buyer", "Buyer");
        // Waits for each player's money line before the balances are overwritten.
        await ReceiveAsync(seller, "Message (4): money");
        await ReceiveAsync(buyer, "Message (4): money");
        // Slots from 204 up go to shop storage (see GiveAsync); the three Gems are the store's
        // goods.
        await this.GiveAsync("Seller", 204);
        await this.GiveAsync("Seller", 205);
        await this.GiveAsync("Seller", 206);
        var gem = context.Configuration.Items.Single(i => i.Name.ValueInNeutralLanguage == "Gem");
        gem.IsTradable = true;
        // The Gem becomes tradable and a valid price item; "14/200" in the price command matches
        // the group and number GiveAsync gives it.
        context.FeaturePlugIns.GetPlugIn<PlayerShopCurrenciesFeaturePlugIn>()!.Configuration!.PriceItems.Add(gem);
        var buyerPlayer = await this._wire.PlayerAsync("Buyer");
        var sellerPlayer = await this._wire.PlayerAsync("Seller");
        (buyerPlayer.SelectedCharacter!.Inventory!.Money, buyerPlayer.Account!.WCoinC, sellerPlayer.SelectedCharacter!.Inventory!.Money, sellerPlayer.Account!.WCoinC) = (3000, 50, 0, 0);

        // Balances start at 3000 zen and 50 WCoinC for the buyer and 0 of both for the seller.
        // After buying slots 0 and 1, the buyer has 2000 and 30 and the seller 1000 and 20.
        await seller.SendStepAsync("chat:/shopprice 0 1000");
        await seller.SendStepAsync("chat:/shopprice 1 20 wcoinp");
        Assert.Equal("Message (1): Player shop currency not allowed.", await ReceiveAsync(seller, "Message (1): Player shop currency"));
        await seller.SendStepAsync("chat:/shopprice 1 20 wcoinc");
        // Slot 2 is priced at two Gems.
        await seller.SendStepAsync("chat:/shopprice 2 2 14/200");
        await seller.SendStepAsync("store:open");
        Assert.Equal("Message (1): store: open; slot 0 Gem for 1000 zen; slot 1 Gem for 20 WCoinC; slot 2 Gem for 2 Gem", await ReceiveAsync(seller, "Message (1): store"));
        await buyer.SendStepAsync("storebuy:Seller:0");
        await buyer.SendStepAsync("storebuy:Seller:1");

        Assert.Equal("Message (1): store: Buyer bought Gem from Seller for 1000 zen", await ReceiveAsync(buyer, "Message (1): store"));
        Assert.Equal("Message (1): store: Buyer bought Gem from Seller for 20 WCoinC", await ReceiveAsync(buyer, "Message (1): store"));
        Assert.Equal((2000, 30, 1000, 20, 2), (buyerPlayer.Money, buyerPlayer.Account.WCoinC, sellerPlayer.Money, sellerPlayer.Account.WCoinC, buyerPlayer.Inventory!.Items.Count()));
        using var stored = context.PersistenceContextProvider.CreateNewPlayerContext(context.Configuration);
        var bought = (await stored.GetAccountByLoginNameAsync("buyer"))!.Characters.Single().Inventory!.Items;
        // Persisted: the bought Gems sit at slots 12 and 13 with no store price left on them.
        Assert.Equal(new (byte?, int?)[] { (12, null), (13, null) }, bought.Select(i => ((byte?)i.ItemSlot, i.StorePrice)).Order());

        // Paid with two of the buyer's four Gems: after both relog, the seller holds them in his bag, the buyer the rest.
        await this.GiveAsync("Buyer", 14);
        await this.GiveAsync("Buyer", 15);
        await buyer.SendStepAsync("storebuy:Seller:2");
        Assert.Equal("Message (1): store: Buyer bought Gem from Seller for 2 Gem", await ReceiveAsync(buyer, "Message (1): store"));
        await this.LeaveAsync(seller, buyer);

        await using var sellerAgain = await this._wire.EnterWorldAsync("seller", "Seller", create: false);
        await using var buyerAgain = await this._wire.EnterWorldAsync("buyer", "Buyer", create: false);
        // The seller holds the two Gems paid at slots 12 and 13; the buyer keeps three (four less
        // two paid, plus one bought).
        Assert.Equal([12, 13], (await this._wire.PlayerAsync("Seller")).Inventory!.Items.Select(i => (int)i.ItemSlot).Order());
        Assert.Equal(3, (await this._wire.PlayerAsync("Buyer")).Inventory!.Items.Count());
    }

    [DatabaseFact]
    public async Task AnOfflineTraderStaysInTheWorldAndSellsButNotWithoutAnOpenStore()
    {
        var context = this._wire.GameServer.Context;
        context.PlugInManager.ActivatePlugIn(typeof(OfflineTradePlugIn).GUID);
        // Level 1 and no safe-zone rule let the new character trade offline where it stands.
        OfflineTradePlugIn.Get(context)!.Configuration = new OfflineTradeConfiguration { MinimumLevel = 1, SafeZoneOnly = false };
        // Not declared with await using, because it is disposed explicitly below.
        var trader = await this._wire.EnterWorldAsync("trader", "Trader");
        await using var customer = await this._wire.EnterWorldAsync("customer", "Customer");
        await this.GiveAsync("Trader", 204);
        (await this._wire.PlayerAsync("Customer")).TryAddMoney(500);

        await trader.SendStepAsync("chat:/offtrade");
        // Without an open store holding priced items, /offtrade is refused.
        Assert.Equal("Message (1): Open your Personal Store with priced items before typing /offtrade.", await ReceiveAsync(trader, "Message (1): Open"));
        await trader.SendStepAsync("chat:/shopprice 0 500");
        await trader.SendStepAsync("store:open");
        await ReceiveAsync(trader, "Message (1): store: open");
        await trader.SendStepAsync("chat:/offtrade");
        // Reads and discards packets until the receive returns null.
        while (await trader.ReceiveAsync(TimeSpan.FromSeconds(10)) is not null)
        {
        }

        await trader.DisposeAsync();
        // Waits at most 100 × 50 ms, about 5 seconds, for the trader to appear as an offline
        // player.
        for (var wait = 0; wait < 100 && !context.OfflinePlayerManager.OfflinePlayers.Any(); wait++)
        {
            await Task.Delay(50);
        }

        Assert.Equal("Trader", Assert.Single(context.OfflinePlayerManager.OfflinePlayers).Name);
        await customer.SendStepAsync("storebuy:Trader:0");

        Assert.Equal("Message (1): store: Customer bought Gem from Trader for 500 zen", await ReceiveAsync(customer, "Message (1): store"));
    }

    /// <summary>The clients leave; a leaving player is saved before its connection stops counting.</summary>
    private async Task LeaveAsync(params GameClient.GameClient[] clients)
    {
        // The count before leaving. For example, with 2 connections and 2 clients, it waits until
        // 0 remain.
        var connections = this._wire.GameServer.CurrentConnections;
        foreach (var client in clients)
        {
            await client.DisposeAsync();
        }

        while (this._wire.GameServer.CurrentConnections > connections - clients.Length)
        {
            await Task.Delay(50);
        }
    }

    private async Task GiveAsync(string name, byte slot)
    {
        var configuration = this._wire.GameServer.Context.Configuration;
        // The Gem definition (group 14, number 200) is created only once, in both the stored and
        // the in-memory configuration; later calls reuse it.
        if (configuration.Items.FirstOrDefault(i => i.Name.ValueInNeutralLanguage == "Gem") is not { } gem)
        {
            using var context = this._wire.GameServer.Context.PersistenceContextProvider.CreateNewConfigurationContext();
            gem = context.CreateNew<ItemDefinition>();
            (gem.Name, gem.Group, gem.Number, gem.Width, gem.Height, gem.Durability) = ("Gem", 14, 200, 1, 1, 1);
            (await context.GetAsync<GameConfiguration>()).Single().Items.Add(gem);
            configuration.Items.Add(gem);
            await context.SaveChangesAsync();
        }

        // The item is created in the player's own persistence context, so it is saved with that
        // player.
        var player = await this._wire.PlayerAsync(name);
        var item = player.PersistenceContext.CreateNew<Item>();
        (item.Definition, item.Durability) = (gem, 1);
        // Slots of 204 and above go to the shop storage, lower ones to the inventory; the add must
        // succeed.
        Assert.True(await (slot >= 204 ? player.ShopStorage! : (IStorage)player.Inventory!).AddItemAsync(slot, item));
    }
}
