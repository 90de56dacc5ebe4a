namespace RENVOLOR.Persistence;

/// <summary>Read queries over player-state rows, in addition to the basic row backend.</summary>
public interface IRenvolorPlayerStateRowQueryBackend : IRenvolorPlayerStateRowBackend
{
    /// <summary>Reads one row by feature and scope id; null when absent.</summary>
    RenvolorFeatureRow? FindRow(string feature, string scopeId);

    /// <summary>Reads up to <paramref name="limit"/> rows of a feature under a scope prefix,
    /// starting at <paramref name="offset"/>.</summary>
    IReadOnlyList<RenvolorFeatureRow> LoadScopePage(string feature, string scopePrefix, int offset, int limit);

    /// <summary>Optional activity/action item page. Default returns null.</summary>
    IReadOnlyList<RenvolorFeatureRow>? LoadActivityItemPage(Guid serial, DateTime fromUtc, int limit) => null;

    /// <summary>Latest jewel-balance economy row. Default returns null.</summary>
    RenvolorFeatureRow? LoadLatestEconomyJewels() => null;

    /// <summary>Activity rows after a timestamp for a numeric action kind/mode. Default returns null.</summary>
    IReadOnlyList<RenvolorFeatureRow>? LoadActivityCombatPage(int kind, int mode, DateTime fromUtc, int limit) => null;
}

/// <summary>
/// A durable state row paired with the provider-owned version of that exact row.
/// </summary>
public sealed record RenvolorVersionedRow(RenvolorFeatureRow Row, long Version);

/// <summary>A proposed value change and the provider version observed when it was prepared.</summary>
public sealed record RenvolorVersionedWrite(RenvolorFeatureRow Row, long? ExpectedVersion);
