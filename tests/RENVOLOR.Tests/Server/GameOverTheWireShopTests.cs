/*
 * Drives the cash shop and the escrow contracts through a game client against the server that the
 * shared fixture starts. Each test first creates its item definition with AddItemDefinitionAsync
 * and sets up any plug-in before the players enter the world. It then sends step strings and
 * checks two things: the messages the client receives, and the server-side player, inventory and
 * account state. The first test buys cash-shop packages with WCoinP. The second has a seller
 * create an escrow contract for a held item, which a buyer then accepts.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.Escrow;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;

/// <summary>
/// The cash shop and escrow contracts over the wire, as <see cref="GameOverTheWireTests"/> starts the server: a package
/// bought with the account's coins and delivered into the bag, and a contract created by a seller and accepted by its
/// buyer, whose goods are handed over, and whose price less the fee is paid to the seller.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireShopTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    /// <summary>
    /// Built on the same fixture server, so its login, enter-world and player lookup helpers act on
    /// the one shared host.
    /// </summary>
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task APackageIsPaidWithItsCoinsAndDeliveredButOneTheAccountCantPayIsRefused()
    {
        // With the cash shop this adds package 1 "Potion" for 30 WCoinP and package 2 "Big Potion"
        // for 500.
        await this.AddItemDefinitionAsync("Potion", 210, withCashShop: true);
        await using var client = await this._wire.EnterWorldAsync("shopper", "Shopper");
        var player = await this._wire.PlayerAsync("Shopper");
        // Set on the live server-side account after entering the world. With 100 coins, package 2
        // at 500 is refused, and package 1 at 30 leaves 70.
        player.Account!.WCoinP = 100;

        await client.SendStepAsync("cashshop:open");
        Assert.Contains("WCoinP 100,", await ReceiveAsync(client, "Message (4): cash shop points"));
        // Buying the unaffordable package first shows that the refusal charges nothing: the later
        // balance of 70 is 100 less only the 30.
        await client.SendStepAsync("cashshop:buy:2");
        Assert.Equal("Message (1): Not enough WCoinP for Big Potion: it costs 500.", await ReceiveAsync(client, "Message (1): Not enough"));
        await client.SendStepAsync("cashshop:buy:1");

        Assert.Contains("WCoinP 70,", await ReceiveAsync(client, "Message (4): cash shop points"));
        // Assert.Single also shows that the refused package put nothing into the bag.
        Assert.Equal("Potion", Assert.Single(player.Inventory!.Items).Definition!.Name.ValueInNeutralLanguage);
        Assert.True(player.IsCashShopOpen);
    }

    [DatabaseFact]
    public async Task AContractIsCreatedForGoodsTheSellerHoldsAndItsGoodsReachTheBuyerWhoAcceptsIt()
    {
        var gem = await this.AddItemDefinitionAsync("Gem", 211);
        var gameContext = this._wire.GameServer.Context;
        gameContext.PlugInManager.ActivatePlugIn(typeof(EscrowContractsPlugIn).GUID);
        var plugIn = EscrowContractsPlugIn.Get(gameContext)!;
        // The default configuration is enabled and given a unique file under the temp path, so
        // each run keeps its contracts in its own file.
        plugIn.Configuration = (EscrowConfiguration)plugIn.CreateDefaultConfig();
        (plugIn.Configuration.Enabled, plugIn.Configuration.FileName) = (true, Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        await using var seller = await this._wire.EnterWorldAsync("seller", "Seller");
        await using var buyer = await this._wire.EnterWorldAsync("buyer", "Buyer");
        var sellerPlayer = await this._wire.PlayerAsync("Seller");
        // The Gem is created in the seller player's own persistence context and placed at
        // inventory slot 12, the slot the successful contract names.
        var item = sellerPlayer.PersistenceContext.CreateNew<Item>();
        (item.Definition, item.Durability) = (gem, 1);
        Assert.True(await sellerPlayer.Inventory!.AddItemAsync(12, item));
        var buyerPlayer = await this._wire.PlayerAsync("Buyer");
        buyerPlayer.Account!.WCoinP = 100;

        // Slot 13 holds nothing, so this request fails with GoodsNotHeld; the same request for
        // slot 12 then succeeds.
        await seller.SendStepAsync("""escrow:4:{"buyer":"Buyer","slots":[13],"price":50,"currency":"WCoinP"}""");
        Assert.Equal("Message (1): The escrow contract failed: GoodsNotHeld.", await ReceiveAsync(seller, "Message (1)"));
        await seller.SendStepAsync("""escrow:4:{"buyer":"Buyer","slots":[12],"price":50,"currency":"WCoinP"}""");
        Assert.Equal("Message (1): The escrow contract is done.", await ReceiveAsync(seller, "Message (1)"));
        // The store holds exactly this one contract; its id is what the buyer's accept step sends.
        var contract = plugIn.GetEngine().Store.Read(data => data.Contracts.Single());
        await buyer.SendStepAsync("escrow:1:" + contract.ContractId);

        Assert.Equal($"Message (1): Delivered: Escrow contract {contract.ContractId} goods from Seller.", await ReceiveAsync(buyer, "Message (1): Delivered"));
        Assert.Equal("Gem", Assert.Single(buyerPlayer.Inventory!.Items).Definition!.Name.ValueInNeutralLanguage);
        // The buyer started with 100 WCoinP and paid the price of 50.
        Assert.Equal(50, buyerPlayer.Account.WCoinP);
        Assert.Empty(sellerPlayer.Inventory.Items);
        Assert.Equal($"Message (1): Delivered: Escrow contract {contract.ContractId} WCoinP payout.", await ReceiveAsync(seller, "Message (1): Delivered"));
        // The seller's coins end at 47: the price of 50 less a fee of 3.
        Assert.Equal(50 - 3, sellerPlayer.Account!.WCoinP);
    }

    /// <summary>Adds the item definition, and with the cash shop two packages of it: 1 for 30 WCoinP, 2 for 500.</summary>
    private async Task<ItemDefinition> AddItemDefinitionAsync(string name, short number, bool withCashShop = false)
    {
        // The game context's in-memory configuration, which is updated alongside the stored one
        // below.
        var configuration = this._wire.GameServer.Context.Configuration;
        using var context = this._wire.GameServer.Context.PersistenceContextProvider.CreateNewConfigurationContext();
        // The stored configuration is expected to exist exactly once; Single throws otherwise.
        var stored = (await context.GetAsync<GameConfiguration>()).Single();
        var definition = context.CreateNew<ItemDefinition>();
        (definition.Name, definition.Group, definition.Number, definition.Width, definition.Height, definition.Durability) = (name, 14, number, 1, 1, 1);
        stored.Items.Add(definition);
        // Adding the definition to both the stored and the in-memory configuration lets the
        // running server see it without reloading.
        configuration.Items.Add(definition);
        if (withCashShop)
        {
            var shop = context.CreateNew<CashShopConfiguration>();
            foreach (var (sequence, packageName, price) in new[] { (1, name, 30), (2, "Big " + name, 500) })
            {
                var package = context.CreateNew<CashShopPackage>();
                (package.PackageSequence, package.Name, package.Price, package.CoinType, package.IsForSale) = (sequence, packageName, price, CashShopCoinType.WCoinP, true);
                var product = context.CreateNew<CashShopProduct>();
                (product.ItemDefinition, product.Quantity) = (definition, 1);
                package.Products.Add(product);
                shop.Packages.Add(package);
            }

            // The same shop object becomes both the stored and the in-memory cash shop
            // configuration.
            stored.CashShopConfiguration = configuration.CashShopConfiguration = shop;
        }

        // Persists the new definition, packages and products of this configuration context before
        // the definition is returned to the test.
        await context.SaveChangesAsync();
        return definition;
    }
}
