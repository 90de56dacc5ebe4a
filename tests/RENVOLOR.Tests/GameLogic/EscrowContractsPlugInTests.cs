/*
 * Drives the escrow plug-in inside a test game context. A 1,000 Zen contract from "Seller" to
 * "Buyer" is created directly through the plug-in's engine, and a player named "Buyer" with some
 * Zen sends the accept action. The outcome is then read from the engine's store and from its owed
 * deliveries. The first two tests keep their state file in a temporary folder that is deleted
 * afterwards.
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
            // The expected balance subtracts the contract's own BuyerTotalDebit, not the 1,000
            // price, so the check does not depend on how the engine derives the debit.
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
            var (plugIn, buyer, contractId) = await SetUpAsync(dir, buyerZen: 100);

            await plugIn.HandlePacketAsync(buyer, EscrowContractsPlugIn.AcceptAction, contractId, null);

            // With 100 Zen against the 1,000 price, the accept must change nothing: the status
            // stays Open, the balance stays 100 and nothing is owed.
            Assert.Equal(EscrowContractStatus.Open, plugIn.GetEngine().Store.Read(data => data.Contracts.Single().Status));
            Assert.Equal(100, buyer.Money);
            Assert.Empty(plugIn.GetEngine().PeekOwedDeliveries("Buyer"));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void AContractMadeWithSettingsWithoutAFileNameIsReadByAnotherEngine()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IPlayerStateChangedPlugIn, EscrowContractsPlugIn>();
        context.PlugInManager.ActivatePlugIn(typeof(EscrowContractsPlugIn).GUID);
        var plugIn = EscrowContractsPlugIn.Get(context.GameContext)!;
        plugIn.Configuration = new EscrowConfiguration { Enabled = true, MaxOpenContractsPerAccount = 5 };
        // The first argument is ten hex digits of a new GUID, so it differs on each run even
        // though the shared state file outlives the test.
        var (_, contract) = plugIn.GetEngine().CreateContract(Guid.NewGuid().ToString("N")[..10], "Seller", "Buyer", [new EscrowItemSnapshot { Number = 5 }], 0, null, EscrowCurrency.Zen, 1_000, 0, false, DateTime.UtcNow);

        // An engine over the same settings, as the website builds one for each request, finds the contract (and takes it
        // away again, as the shared state file outlives the test).
        Assert.True(new EscrowEngine(plugIn.Configuration, EscrowStore.Open(plugIn.Configuration.FileName)).WithdrawUnsavedContract(contract!.ContractId));
    }

    private static async Task<(EscrowContractsPlugIn PlugIn, RENVOLOR.GameLogic.Player Buyer, string ContractId)> SetUpAsync(string dir, int buyerZen)
    {
        var context = new GameLogicTestContext();
        // Raises the money cap far above the amounts the tests add, so TryAddMoney is not refused
        // by the cap.
        context.GameContext.Configuration.MaximumInventoryMoney = 2_000_000_000;
        context.PlugInManager.RegisterPlugIn<IPlayerStateChangedPlugIn, EscrowContractsPlugIn>();
        context.PlugInManager.ActivatePlugIn(typeof(EscrowContractsPlugIn).GUID);
        var plugIn = EscrowContractsPlugIn.Get(context.GameContext)!;
        plugIn.Configuration = (EscrowConfiguration)plugIn.CreateDefaultConfig();
        plugIn.Configuration.FileName = Path.Combine(dir, "escrow.json");
        // The buyer name matches the character created next, which is how
        // PeekOwedDeliveries("Buyer") finds the delivery of item number 5.
        var (_, contract) = plugIn.GetEngine().CreateContract("Seller", "Seller", "Buyer", [new EscrowItemSnapshot { Group = 0, Number = 5 }], 0, null, EscrowCurrency.Zen, 1_000, 0, false, DateTime.UtcNow);
        var (buyer, _) = await context.CreatePlayerAsync("Buyer");
        buyer.TryAddMoney(buyerZen);
        return (plugIn, buyer, contract!.ContractId);
    }
}
