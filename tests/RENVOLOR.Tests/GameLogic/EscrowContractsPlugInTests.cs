/*
 * Tests accepting an escrow contract through the plug-in's packet handler. SetUpAsync activates
 * the plug-in, points its store at a file in a fresh temporary folder, creates one open Zen
 * contract from Seller to Buyer for item number 5 at a price of 1000, and funds the buyer. Each
 * test deletes the folder afterwards, even when an assertion fails.
 */
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.Escrow;

namespace RENVOLOR.Tests.GameLogic;

public class EscrowContractsPlugInTests
{
    [Fact]
    public async Task TheBuyerAcceptsAContractThroughThePlugInPaysZenAndIsOwedTheItem()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var (plugIn, buyer, contractId) = await SetUpAsync(dir, buyerZen: 5_000);

            await plugIn.HandlePacketAsync(buyer, EscrowContractsPlugIn.AcceptAction, contractId, null);

            var contract = plugIn.GetEngine().Store.Read(data => data.Contracts.Single());
            // The buyer is charged BuyerTotalDebit as stored on the contract, not the bare price,
            // so the expected balance is 5000 minus that value.
            Assert.Equal((EscrowContractStatus.Completed, 5_000 - contract.BuyerTotalDebit), (contract.Status, (long)buyer.Money));
            Assert.Equal(5, Assert.Single(plugIn.GetEngine().PeekOwedDeliveries("Buyer")).Items.Single().Number);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public async Task WithoutEnoughZenTheContractStaysOpen()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            // 100 Zen is below the 1000 price, so the accept is refused.
            var (plugIn, buyer, contractId) = await SetUpAsync(dir, buyerZen: 100);

            await plugIn.HandlePacketAsync(buyer, EscrowContractsPlugIn.AcceptAction, contractId, null);

            Assert.Equal(EscrowContractStatus.Open, plugIn.GetEngine().Store.Read(data => data.Contracts.Single().Status));
            Assert.Equal(100, buyer.Money);
            Assert.Empty(plugIn.GetEngine().PeekOwedDeliveries("Buyer"));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    private static async Task<(EscrowContractsPlugIn PlugIn, RENVOLOR.GameLogic.Player Buyer, string ContractId)> SetUpAsync(string dir, int buyerZen)
    {
        var context = new GameLogicTestContext();
        // Raised so that TryAddMoney is not capped below the amounts the tests use.
        context.GameContext.Configuration.MaximumInventoryMoney = 2_000_000_000;
        context.PlugInManager.RegisterPlugIn<IPlayerStateChangedPlugIn, EscrowContractsPlugIn>();
        context.PlugInManager.ActivatePlugIn(typeof(EscrowContractsPlugIn).GUID);
        var plugIn = EscrowContractsPlugIn.Get(context.GameContext)!;
        // The default configuration is taken first and only its file name is changed, so the store
        // writes into the test's own folder.
        plugIn.Configuration = (EscrowConfiguration)plugIn.CreateDefaultConfig();
        plugIn.Configuration.FileName = Path.Combine(dir, "escrow.json");
        var (_, contract) = plugIn.GetEngine().CreateContract("Seller", "Seller", "Buyer", [new EscrowItemSnapshot { Group = 0, Number = 5 }], 0, null, EscrowCurrency.Zen, 1_000, 0, false, DateTime.UtcNow);
        var (buyer, _) = await context.CreatePlayerAsync("Buyer");
        buyer.TryAddMoney(buyerZen);
        return (plugIn, buyer, contract!.ContractId);
    }
}
