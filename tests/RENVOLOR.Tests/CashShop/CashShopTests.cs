/*
 * Checks cash shop payment and delivery rules against in-memory basic model objects. One test
 * covers which account balance pays for a VIP offer, another that every coin type enum value has
 * an account property of the same name, and two cover which products may be handed out and where
 * the item ends up. The nested proxy gives a game context just enough persistence to create items.
 */
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.GameLogic.Views.CashShop;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.CashShop;

public class CashShopTests
{
    [Fact]
    public void AVipOfferIsPaidFromAnAccountBalance()
    {
        // The three balances differ, so getting 500 back shows that the VIP offer's coin type
        // reads WCoinC.
        var account = new BasicModel.Account { WCoinC = 500, WCoinP = 7, GoblinPoints = 9 };

        Assert.Equal(500, account.GetCashShopCoins(new VipOffer(30, 100).CoinType));
    }

    [Fact]
    public void EachCoinTypeIsNamedAfterTheAccountBalanceWhichHoldsIt()
    {
        // Uses reflection, so adding a coin type without a matching Account property fails here.
        Assert.All(Enum.GetValues<CashShopCoinType>(), coinType => Assert.NotNull(typeof(Account).GetProperty(coinType.ToString())));
    }

    [Fact]
    public async Task AProductNoStrategyClaimsIsDeliveredIntoTheInventory()
    {
        // The game context gets the item-only proxy as its persistence, so delivery can create the
        // item, and any other persistence call throws.
        var gameContext = new GameContext(new BasicModel.GameConfiguration(), DispatchProxy.Create<IPersistenceContextProvider, ItemPersistence>(), new PlugInManager(null, NullLoggerFactory.Instance, null), NullLoggerFactory.Instance);
        var player = new Player(gameContext) { Account = new BasicModel.Account { LoginName = "buyer" } };
        await player.SetSelectedCharacterAsync(new BasicModel.Character { Name = "buyer", Inventory = new BasicModel.ItemStorage() });
        var product = new BasicModel.CashShopProduct { ItemDefinition = new BasicModel.ItemDefinition { Group = 14, Number = 13, Width = 1, Height = 1, Durability = 1 }, ItemLevel = 0 };

        // Asserts that some delivery is found for this plain item product; it falls through to
        // delivery into the inventory.
        var delivery = CashShopProductDelivery.GetDelivery(gameContext, product)!;
        var result = await delivery.DeliverAsync(player, product);

        Assert.Equal(CashShopUseResult.Success, result);
        // Exactly one item must be in the inventory afterwards, using the very same definition
        // object as the product.
        Assert.Same(product.ItemDefinition, Assert.Single(player.Inventory!.Items).Definition);
    }

    [Fact]
    public void ATimedProductIsNotDelivered()
    {
        // A product with a duration of seven days must be refused by CanDeliver.
        var product = new BasicModel.CashShopProduct { ItemDefinition = new BasicModel.ItemDefinition(), Duration = TimeSpan.FromDays(7) };

        Assert.False(CashShopProductDelivery.CanDeliver(new GameLogic.GameLogicTestContext().GameContext, product));
    }

    /// <summary>A player context which creates items and nothing else.</summary>
    public class ItemPersistence : DispatchProxy
    {
        /// <summary>
        /// Dispatches on the method name: creating a player context returns another proxy of this
        /// type, CreateNew of Item returns a new basic model item, and Dispose does nothing. Any
        /// other call throws NotSupportedException carrying the method name, so a test that needs
        /// more persistence fails at once.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod?.Name switch
        {
            nameof(IPersistenceContextProvider.CreateNewPlayerContext) => Create<IPlayerContext, ItemPersistence>(),
            nameof(IContext.CreateNew) when targetMethod.GetGenericArguments() is [var type] && type == typeof(Item) => new BasicModel.Item(),
            nameof(IDisposable.Dispose) => null,
            _ => throw new NotSupportedException(targetMethod?.Name),
        };
    }
}
