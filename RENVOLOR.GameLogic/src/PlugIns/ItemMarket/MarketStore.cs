using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.ItemMarket;

/// <summary>
/// Single-writer JSON store for the item market, kept in a <see cref="RenvolorStateStore"/> under the
/// <c>itemMarket</c> section key. All operations are lock-guarded; a mutation is written back only
/// when it asks to be flushed.
/// </summary>
public sealed class MarketStore
{
    private const string SectionKey = "itemMarket";
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    private readonly RenvolorStateStore _store;

    private MarketStore(RenvolorStateStore store) => _store = store;

    /// <summary>Open the market's section over the given state file. A null/blank path — or one the state store
    /// cannot open — falls back to a private temp file.</summary>
    public static MarketStore Open(string filePath)
    {
        var store = string.IsNullOrWhiteSpace(filePath) ? null : RenvolorStateStore.Open(filePath);
        // A skipped or failed open gets a new GUID-named temp file on every call, so that data is
        // not shared between instances or restarts.
        store ??= new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-market-{Guid.NewGuid():N}.json"));
        return new MarketStore(store);
    }

    public TResult Read<TResult>(Func<MarketStoreData, TResult> reader)
    {
        // Locking the shared store's SyncRoot serialises market access with any other section kept
        // in the same file.
        lock (_store.SyncRoot)
        {
            // A missing section yields empty data. Changes a reader makes are never written back.
            var data = _store.ReadSection<MarketStoreData>(SectionKey, JsonOptions) ?? new MarketStoreData();
            return reader(data);
        }
    }

    public TResult Mutate<TResult>(Func<MarketStoreData, (bool ShouldFlush, TResult Result)> mutator)
    {
        lock (_store.SyncRoot)
        {
            // Read, change and write all happen under one lock, so no other SyncRoot user can
            // interleave. If the mutator throws or returns ShouldFlush false, nothing is written.
            var data = _store.ReadSection<MarketStoreData>(SectionKey, JsonOptions) ?? new MarketStoreData();
            var result = mutator(data);
            if (result.ShouldFlush)
                _store.WriteSection(SectionKey, data, JsonOptions);
            return result.Result;
        }
    }
}

/// <summary>On-disk root object of the market section.</summary>
public sealed class MarketStoreData
{
    /// <summary>
    /// A list absent from the stored JSON keeps its empty default.
    /// </summary>
    public List<MarketListing> Listings { get; set; } = new();
    public List<MarketPendingDelivery> PendingDeliveries { get; set; } = new();
    public List<MarketPendingZen> PendingZen { get; set; } = new();
    public List<string> AccessPaid { get; set; } = new();
    public List<string> BuyerAccessPaid { get; set; } = new();
    /// <summary>
    /// Record of paid access/buyer-access fees.
    /// </summary>
    public List<MarketAuditEntry> AuditLog { get; set; } = new();
}
