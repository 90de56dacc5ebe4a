/*
 * Checks that the escrow engine keeps its state in a JSON file inside a temporary directory. One
 * test shows that an accepted contract's owed delivery survives reopening the file. The other
 * shows that the trade-credit books stay balanced when the ledger already holds 5000 entries. Each
 * test deletes its directory in finally, even when an assertion fails.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using RENVOLOR.GameLogic.PlugIns.Escrow;

public class EscrowTests
{
    [Fact]
    public void AnAcceptedContractsOwedDeliveryIsStoredAndReadBack()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var file = Path.Combine(dir, "escrow.json");
            var configuration = new EscrowConfiguration { DefaultDeadlineHours = 24, MaxDeadlineHours = 72, MaxOpenContractsPerAccount = 5 };
            var engine = new EscrowEngine(configuration, EscrowStore.Open(file));
            var now = DateTime.UtcNow;
            var sword = new EscrowItemSnapshot { Group = 0, Number = 5, Level = 9, NameEn = "Blade" };
            // "seller" lists one item for 1000 Zen, and creation must return "Ok" before "buyer"
            // can accept the contract.
            var (created, contract) = engine.CreateContract("seller", "Sel", string.Empty, [sword], 0, null, EscrowCurrency.Zen, 1000, 0, false, now);
            Assert.Equal("Ok", created);

            var (accepted, _) = engine.AcceptContractAtomic("buyer", "Buy", contract!.ContractId, false, now);

            Assert.Equal("Ok", accepted);
            // A second engine over a freshly opened store can only see what reached the file. The
            // lookup uses "BUYER" in upper case, while the contract was accepted as "buyer".
            var owed = new EscrowEngine(configuration, EscrowStore.Open(file)).PeekOwedDeliveries("BUYER");
            var delivery = Assert.Single(owed);
            // The one owed delivery must carry the contract id and the sword's number 5 and level
            // 9.
            Assert.Equal((contract.ContractId, 5, (byte)9), (delivery.ContractId, delivery.Items.Single().Number, delivery.Items.Single().Level));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void TradeCreditBooksStayBalancedOnceTheLedgerIsFull()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var store = EscrowStore.Open(Path.Combine(dir, "escrow.json"));
            var configuration = new EscrowConfiguration { Enabled = true, TradeCreditEnabled = true, TradeCreditComplianceAcknowledged = true, TradeCreditVndPerUnit = 1000 };
            var now = DateTime.UtcNow;
            // Seeds the store through Mutate. anna holds 5000 general units, matched by 5000
            // one-unit TopUp entries dated one minute apart going back from now.
            store.Mutate(data =>
            {
                data.TradeCreditAccounts["anna"] = new TradeCreditAccountState { LoginName = "anna", GeneralUnits = 5000 };
                data.TradeCreditLedger = Enumerable.Range(0, 5000)
                    .Select(i => new TradeCreditLedgerEntry { AccountLogin = "anna", Kind = "TopUp", Units = 1, VndAmount = 1000, TimestampUtc = now.AddMinutes(-i) })
                    .ToList();
                return (true, 0);
            });
            var engine = new EscrowTradeCreditEngine(configuration, store);

            // Topping up 10 more units makes 5000 + 10 = 5010 top-up units. The ledger must still
            // stay at 5000 entries or fewer, and the books must still balance.
            Assert.Equal("Ok", engine.TopUpCredit("anna", 10, "TOPUP-1", now).Result);

            var report = engine.Reconcile(now);
            // The variance is put into the failure message so a mismatch shows its size.
            Assert.True(report.IsBalanced, $"variance {report.VarianceUnits}");
            Assert.Equal(5010, report.TotalTopUpUnits);
            Assert.True(store.Read(d => d.TradeCreditLedger.Count) <= 5000);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
