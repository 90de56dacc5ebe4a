/*
 * Covers the versioned feature-row store in two ways. The in-memory backend refuses a write whose
 * expected version is stale, together with everything batched with it. RenvolorFeatureRowSync
 * writes rows on the next save when their migration write failed. FailingOnceBackend delegates to
 * an in-memory backend but throws on its first UpsertBatch only.
 */
using System.Text.Json;
using RENVOLOR.Persistence;

namespace RENVOLOR.Tests.Persistence;

public class FeatureRowStoreTests
{
    [Fact]
    public void StaleVersionIsRefusedAndAppliesNothing()
    {
        var backend = new InMemoryRenvolorPlayerStateRowBackend();
        var row = new RenvolorFeatureRow("vip", "account-1", "{\"level\":1}", DateTime.UtcNow);
        // A null expected version creates the row at version 1; the second commit expects 1 and
        // moves the row to 2.
        Assert.True(backend.TryCommit(new RenvolorVersionedWrite(row, null), [], []));
        Assert.True(backend.TryCommit(new RenvolorVersionedWrite(row with { PayloadJson = "{\"level\":2}" }, 1), [], []));

        // This write expects version 1 while the row is at 2, so it must be refused.
        var stale = new RenvolorVersionedWrite(row with { PayloadJson = "{\"level\":9}" }, 1);
        var append = new RenvolorFeatureRow("vip", "account-2", "{}", DateTime.UtcNow);
        // The append for account-2 rides in the same commit, so refusing the commit must drop it
        // too, as checked below.
        Assert.False(backend.TryCommit(stale, [append], []));

        var current = backend.FindVersioned("vip", "account-1")!;
        Assert.Equal(2, current.Version);
        Assert.Equal("{\"level\":2}", current.Row.PayloadJson);
        Assert.Null(backend.FindVersioned("vip", "account-2"));
    }

    [Fact]
    public void MigratedRowsWhoseWriteFailedAreWrittenByTheNextSave()
    {
        var backend = new FailingOnceBackend();
        var sync = new RenvolorFeatureRowSync<int>();
        var legacy = new Dictionary<string, int> { ["account-1"] = 5 };

        // The migration's write hits the failing first UpsertBatch, and the IOException propagates
        // out of LoadOrMigrate.
        Assert.Throws<IOException>(() => sync.LoadOrMigrate(backend, "vip", legacy, JsonSerializerOptions.Default));
        // SaveChanges is expected to report one row: the migrated account-1 row that the failed
        // write left unwritten.
        Assert.Equal(1, sync.SaveChanges(backend, "vip", legacy, JsonSerializerOptions.Default));

        // The payload "5" is the int 5 serialized with default options.
        Assert.Equal("5", Assert.Single(backend.Rows.LoadAll("vip")).PayloadJson);
    }

    private sealed class FailingOnceBackend : IRenvolorPlayerStateRowBackend
    {
        /// <summary>
        /// Set on the first UpsertBatch, so only that call throws.
        /// </summary>
        private bool _failed;

        public InMemoryRenvolorPlayerStateRowBackend Rows { get; } = new();

        public void EnsureSchema() => this.Rows.EnsureSchema();

        public IReadOnlyList<RenvolorFeatureRow> LoadAll(string feature) => this.Rows.LoadAll(feature);

        public void UpsertBatch(IReadOnlyList<RenvolorFeatureRow> upserts, IReadOnlyList<(string Feature, string ScopeId)> deletes)
        {
            if (!this._failed)
            {
                this._failed = true;
                throw new IOException("The database is not reachable.");
            }

            this.Rows.UpsertBatch(upserts, deletes);
        }

        public int ArchiveExpired(DateTime cutoffUtc, string? feature = null) => this.Rows.ArchiveExpired(cutoffUtc, feature);

        public int CountRows(string? feature = null) => this.Rows.CountRows(feature);

        public int CountArchivedRows(string? feature = null) => this.Rows.CountArchivedRows(feature);
    }
}
