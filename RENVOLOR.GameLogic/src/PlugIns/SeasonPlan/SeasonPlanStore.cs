namespace RENVOLOR.GameLogic.PlugIns.SeasonPlan;

/// <summary>
/// Every write is read-modify-write under the state store's
/// <c>SyncRoot</c> so concurrent writers cannot regress one another.
/// </summary>
public sealed class SeasonPlanStore
{
    /// <summary>
    /// The plan lives under this key in the shared state document; changing it leaves previously
    /// stored progress unread.
    /// </summary>
    private const string SectionKey = "seasonPlan";

    private readonly RenvolorStateStore _store;

    private SeasonPlanStore(RenvolorStateStore store)
    {
        _store = store;
    }

    /// <summary>
    /// Null/blank/unreadable store path degrades to a process-private
    /// temporary document instead of failing, so the plugin still loads.
    /// </summary>
    public static SeasonPlanStore Open(string? filePath)
    {
        var store = string.IsNullOrWhiteSpace(filePath)
            ? null
            : RenvolorStateStore.Open(filePath);

        // A null from Open falls back to a new temp file named with a fresh Guid, so each such
        // call starts with an empty plan.
        store ??= new RenvolorStateStore(
            Path.Combine(Path.GetTempPath(), $"renvolor-season-{Guid.NewGuid():N}.json"));

        return new SeasonPlanStore(store);
    }

    public TResult Read<TResult>(Func<SeasonPlanStoreData, TResult> reader)
    {
        lock (_store.SyncRoot)
        {
            // A missing section yields a fresh empty object; edits the reader makes are never
            // written back.
            var data = _store.ReadSection<SeasonPlanStoreData>(SectionKey, JsonOptions)
                       ?? new SeasonPlanStoreData();

            return reader(data);
        }
    }

    public TResult Mutate<TResult>(Func<SeasonPlanStoreData, (bool Changed, TResult Result)> mutator)
    {
        lock (_store.SyncRoot)
        {
            var data = _store.ReadSection<SeasonPlanStoreData>(SectionKey, JsonOptions)
                       ?? new SeasonPlanStoreData();

            var outcome = mutator(data);
            // Edits made by the mutator are persisted only when it returns Changed as true.
            if (outcome.Changed)
            {
                _store.WriteSection(SectionKey, data, JsonOptions);
            }

            return outcome.Result;
        }
    }

    private static readonly System.Text.Json.JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = false
    };
}
