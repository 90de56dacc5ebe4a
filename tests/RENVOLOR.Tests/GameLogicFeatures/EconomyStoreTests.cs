/*
 * Checks that the economy store saves daily snapshots to a JSON file and flags a large rise of
 * money between one day and the next. The test flags the rise at both the global and the account
 * scope. The snapshots are read back through a new store opened on the same file.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using RENVOLOR.GameLogic.PlugIns.Economy;
using BasicModel = RENVOLOR.Persistence.BasicModel;

public class EconomyStoreTests
{
    [Fact]
    public void AZenJumpOverTheThresholdsSinceThePreviousDayIsFlagged()
    {
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        var account = new BasicModel.Account { LoginName = "anna", Vault = new BasicModel.ItemStorage { Money = 1_000_000 } };
        var store = EconomyStore.Open(file);
        // The fixed day and the UTC time zone make the two snapshot date keys predictable.
        var day = new DateTime(2026, 12, 1, 12, 0, 0, DateTimeKind.Utc);
        store.CaptureSnapshot([account], [], new EconomyConfiguration(), day, null, null, null, TimeZoneInfo.Utc);

        // The vault rises from 1 000 000 to 30 000 000 between the two captures.
        account.Vault.Money = 30_000_000;
        store.CaptureSnapshot([account], [], new EconomyConfiguration(), day.AddDays(1), null, null, null, TimeZoneInfo.Utc);

        // Reopening the file shows the snapshots were written to it, not only held in memory.
        var snapshots = EconomyStore.Open(file).LoadSnapshots(30);
        Assert.Equal(["2026-12-01", "2026-12-02"], snapshots.Select(s => s.DateSydney));
        Assert.Equal([("Global", "Zen"), ("Account", "Zen")], snapshots[1].Anomalies.Select(a => (a.Scope, a.Metric)));
    }
}
