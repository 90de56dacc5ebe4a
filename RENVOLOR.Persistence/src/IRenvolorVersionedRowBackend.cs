namespace RENVOLOR.Persistence;

/// <summary>
/// Versioned-projection capability on top of <see cref="IRenvolorPlayerStateRowBackend" />.
/// Concurrency follows revision comparison (compare-and-set).
/// </summary>
public interface IRenvolorVersionedRowBackend : IRenvolorPlayerStateRowBackend
{
    /// <summary>Loads every versioned scope of one feature.</summary>
    IReadOnlyList<RenvolorVersionedRow> LoadAllVersioned(string feature);

    /// <summary>Single-scope load.</summary>
    RenvolorVersionedRow? FindVersioned(string feature, string scopeId);

    /// <summary>Rows whose scope starts with <paramref name="scopePrefix" />.</summary>
    IReadOnlyList<RenvolorFeatureRow> LoadScopeRows(string feature, string scopePrefix);

    /// <summary>
    /// Applies one coherent versioned unit in a single backend write boundary: the version
    /// compare-and-set of <paramref name="write" />, the <paramref name="deletes" /> and the
    /// <paramref name="appends" /> rows. Returns whether the commit succeeded.
    /// </summary>
    bool TryCommit(
        RenvolorVersionedWrite write,
        IReadOnlyList<RenvolorFeatureRow> appends,
        IReadOnlyList<(string Feature, string ScopeId)> deletes);
}
