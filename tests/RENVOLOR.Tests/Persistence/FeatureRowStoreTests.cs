/*
 * Checks versioned commits on the in-memory row backend. A write that carries a stale expected
 * version is refused as a whole, and the row appended in the same commit is not stored.
 */
using RENVOLOR.Persistence;

namespace RENVOLOR.Tests.Persistence;

public class FeatureRowStoreTests
{
    [Fact]
    public void StaleVersionIsRefusedAndAppliesNothing()
    {
        var backend = new InMemoryRenvolorPlayerStateRowBackend();
        var row = new RenvolorFeatureRow("vip", "account-1", "{\"level\":1}", DateTime.UtcNow);
        // A null expected version creates the row at version 1; the next write expects 1 and moves
        // it to 2.
        Assert.True(backend.TryCommit(new RenvolorVersionedWrite(row, null), [], []));
        Assert.True(backend.TryCommit(new RenvolorVersionedWrite(row with { PayloadJson = "{\"level\":2}" }, 1), [], []));

        // Expects version 1 while the row is already at 2.
        var stale = new RenvolorVersionedWrite(row with { PayloadJson = "{\"level\":9}" }, 1);
        var append = new RenvolorFeatureRow("vip", "account-2", "{}", DateTime.UtcNow);
        Assert.False(backend.TryCommit(stale, [append], []));

        var current = backend.FindVersioned("vip", "account-1")!;
        Assert.Equal(2, current.Version);
        Assert.Equal("{\"level\":2}", current.Row.PayloadJson);
        Assert.Null(backend.FindVersioned("vip", "account-2"));
    }
}
