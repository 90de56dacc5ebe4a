namespace RENVOLOR.Persistence;

/// <summary>
/// Minimal table contract implemented by provider-specific Hybrid Mode backends
/// over the shared Hybrid Mode schema. All RENVOLOR-owned identifiers and metadata column
/// names are additionally prefixed with <c>RENVOLOR</c>.
/// </summary>
public interface IRenvolorPlayerStateRowBackend
{
    /// <summary>Creates the shared Hybrid Mode table and indexes when missing (existing tables are never altered).</summary>
    void EnsureSchema();

    /// <summary>Projection load: every non-deleted row of one actor feature.</summary>
    IReadOnlyList<RenvolorFeatureRow> LoadAll(string feature);

    /// <summary>
    /// Applies one actor's drained dirty batch in a single transaction: upserts every
    /// <paramref name="upserts"/> row and tombstones every <paramref name="deletes"/>
    /// (feature, scopeId) pair.
    /// Each row's <c>FeatureType</c> must have been resolved by the caller.
    /// </summary>
    void UpsertBatch(IReadOnlyList<RenvolorFeatureRow> upserts, IReadOnlyList<(string Feature, string ScopeId)> deletes);

    /// <summary>
    /// Archive sweeper: moves every hot row whose expiry is at or before
    /// <paramref name="cutoffUtc"/> into the archive and removes it from the hot table.
    /// Optionally scoped to one feature. Returns the number of archived rows.
    /// </summary>
    int ArchiveExpired(DateTime cutoffUtc, string? feature = null);

    /// <summary>Diagnostic/test visibility: number of hot live rows (optionally for one feature).</summary>
    int CountRows(string? feature = null);

    /// <summary>Diagnostic/test visibility: number of rows sitting in the archive (optionally for one feature).</summary>
    int CountArchivedRows(string? feature = null);
}
