/*
 * Keeps feature rows in memory, keyed by feature and scope id, with a version counter per key and
 * a list of archived rows. Every public method runs under one lock, so batches apply as a whole
 * relative to other calls, and reads return new lists. Put and Remove are the only writers, and
 * they keep rows and versions in step. TryCommit checks those versions for optimistic concurrency,
 * while UpsertBatch writes unconditionally.
 */
namespace RENVOLOR.Persistence;

/// <summary>
/// In-memory IRenvolorPlayerStateRowBackend. An update replaces the row wholesale and increments its
/// version.
/// </summary>
public sealed class InMemoryRenvolorPlayerStateRowBackend : IRenvolorVersionedRowBackend
{
    /// <summary>
    /// One lock guards rows, versions and archive together.
    /// </summary>
    private readonly object gate = new();
    private readonly Dictionary<(string Feature, string ScopeId), RenvolorFeatureRow> rows = new();
    /// <summary>
    /// A key missing here reads as version 0 through GetValueOrDefault.
    /// </summary>
    private readonly Dictionary<(string Feature, string ScopeId), long> versions = new();
    /// <summary>
    /// Archived rows are only counted by this class, never read back.
    /// </summary>
    private readonly List<RenvolorFeatureRow> archive = new();

    /// <summary>
    /// There is nothing to create for memory storage.
    /// </summary>
    public void EnsureSchema()
    {
    }

    /// <summary>
    /// The feature match is exact and case-sensitive.
    /// </summary>
    public IReadOnlyList<RenvolorFeatureRow> LoadAll(string feature)
    {
        lock (this.gate)
        {
            return this.rows.Values
                .Where(d => string.Equals(d.Feature, feature, StringComparison.Ordinal))
                .ToList();
        }
    }

    /// <summary>
    /// Upserts run before deletes, so a key in both lists ends up deleted.
    /// </summary>
    public void UpsertBatch(IReadOnlyList<RenvolorFeatureRow> upserts, IReadOnlyList<(string Feature, string ScopeId)> deletes)
    {
        lock (this.gate)
        {
            foreach (RenvolorFeatureRow d in upserts)
            {
                this.Put(d);
            }

            foreach ((string Feature, string ScopeId) key in deletes)
            {
                this.Remove(key);
            }
        }
    }

    public IReadOnlyList<RenvolorVersionedRow> LoadAllVersioned(string feature)
    {
        lock (this.gate)
        {
            return this.rows
                .Where(kv => string.Equals(kv.Key.Feature, feature, StringComparison.Ordinal))
                .Select(kv => new RenvolorVersionedRow(kv.Value, this.versions.GetValueOrDefault(kv.Key)))
                .ToList();
        }
    }

    /// <summary>
    /// Returns null when the key is absent.
    /// </summary>
    public RenvolorVersionedRow? FindVersioned(string feature, string scopeId)
    {
        lock (this.gate)
        {
            return this.rows.TryGetValue((feature, scopeId), out RenvolorFeatureRow row)
                ? new RenvolorVersionedRow(row, this.versions.GetValueOrDefault((feature, scopeId)))
                : null;
        }
    }

    /// <summary>
    /// The prefix match is ordinal. An empty prefix returns every row of the feature.
    /// </summary>
    public IReadOnlyList<RenvolorFeatureRow> LoadScopeRows(string feature, string scopePrefix)
    {
        lock (this.gate)
        {
            return this.rows
                .Where(kv => string.Equals(kv.Key.Feature, feature, StringComparison.Ordinal)
                    && kv.Key.ScopeId.StartsWith(scopePrefix, StringComparison.Ordinal))
                .Select(kv => kv.Value)
                .ToList();
        }
    }

    /// <summary>
    /// Returns false, with nothing changed, only when the versioned write's check fails. Otherwise
    /// it applies the write, then the appends, then the deletes.
    /// </summary>
    public bool TryCommit(
        RenvolorVersionedWrite? write,
        IReadOnlyList<RenvolorFeatureRow> appends,
        IReadOnlyList<(string Feature, string ScopeId)> deletes)
    {
        lock (this.gate)
        {
            if (write is not null)
            {
                var key = (write.Row.Feature, write.Row.ScopeId);
                bool exists = this.rows.ContainsKey(key);
                // With an expected version, the row must exist at exactly that version; without
                // one, the row must not exist yet. Example: the row is at 3 and 3 is expected, so
                // the write passes and Put makes it 4. A second writer still expecting 3 then
                // fails.
                bool expected = write.ExpectedVersion.HasValue
                    ? exists && this.versions.GetValueOrDefault(key) == write.ExpectedVersion.Value
                    : !exists;
                if (!expected)
                {
                    return false;
                }

                this.Put(write.Row);
            }

            foreach (RenvolorFeatureRow d in appends)
            {
                // Appends only insert missing keys. Existing rows, including one just written
                // above, keep their value and version.
                if (!this.rows.ContainsKey((d.Feature, d.ScopeId)))
                {
                    this.Put(d);
                }
            }

            // Deletes run last, so they can remove a row written in this same commit.
            foreach ((string Feature, string ScopeId) key in deletes)
            {
                this.Remove(key);
            }

            return true;
        }
    }

    /// <summary>Moves every expired row to the archive, optionally only one feature's rows.</summary>
    public int ArchiveExpired(DateTime cutoffUtc, string? feature = null)
    {
        lock (this.gate)
        {
            // Rows without ExpiresAtUtc never expire, and an expiry equal to the cutoff counts as
            // expired. ToList materializes the matches before the loop removes from rows.
            List<KeyValuePair<(string Feature, string ScopeId), RenvolorFeatureRow>> expired = this.rows
                .Where(kv => (feature is null || string.Equals(kv.Key.Feature, feature, StringComparison.Ordinal))
                    && kv.Value.ExpiresAtUtc is { } expiry && expiry <= cutoffUtc)
                .ToList();
            foreach (KeyValuePair<(string Feature, string ScopeId), RenvolorFeatureRow> kv in expired)
            {
                this.Remove(kv.Key);
                // The row is archived after removal, so its version is dropped.
                this.archive.Add(kv.Value);
            }

            return expired.Count;
        }
    }

    public int CountRows(string? feature = null)
    {
        lock (this.gate)
        {
            // A null feature counts every live row.
            return feature is null
                ? this.rows.Count
                : this.rows.Count(kv => string.Equals(kv.Key.Feature, feature, StringComparison.Ordinal));
        }
    }

    public int CountArchivedRows(string? feature = null)
    {
        lock (this.gate)
        {
            return feature is null
                ? this.archive.Count
                : this.archive.Count(d => string.Equals(d.Feature, feature, StringComparison.Ordinal));
        }
    }

    private void Put(RenvolorFeatureRow d)
    {
        var key = (d.Feature, d.ScopeId);
        this.rows[key] = d;
        // A new key starts at version 1, and each overwrite adds 1 to the previous version.
        this.versions[key] = this.versions.GetValueOrDefault(key) + 1;
    }

    private void Remove((string Feature, string ScopeId) key)
    {
        this.rows.Remove(key);
        // Because the version is dropped too, a later Put on the same key starts again at 1.
        this.versions.Remove(key);
    }
}
