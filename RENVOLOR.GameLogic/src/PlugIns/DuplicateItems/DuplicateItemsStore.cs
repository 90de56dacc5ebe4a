using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.DuplicateItems;

/// <summary>
/// Keeps the duplicate-item plug-in's state (the last scan, the open and the resolved cases) in a section of the shared state file:
/// the read and the write-back in one lock, so concurrent callers never lose each other's additions.
/// </summary>
public sealed class DuplicateItemsStore
{
    private const string SectionKey = "duplicateItems";

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    private readonly RenvolorStateStore _store;

    private DuplicateItemsStore(RenvolorStateStore store) => _store = store;

    /// <summary>Opens the file the configuration names (no file: a fresh temporary file).</summary>
    public static DuplicateItemsStore Open(string? filePath)
    {
        // A blank path, or an Open that yields null, falls back to a temp file with a fresh name.
        // Each such Open therefore starts empty: nothing frozen and nothing kept.
        var store = string.IsNullOrWhiteSpace(filePath) ? null : RenvolorStateStore.Open(filePath);
        store ??= new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-duplicates-{Guid.NewGuid():N}.json"));
        return new DuplicateItemsStore(store);
    }

    public TResult Read<TResult>(Func<DuplicateItemsData, TResult> reader)
    {
        // The lock is the shared store's, so other sections of the same file are serialised with
        // this one.
        lock (_store.SyncRoot) {
            // A missing section reads as empty data.
            var data = _store.ReadSection<DuplicateItemsData>(SectionKey, JsonOptions) ?? new DuplicateItemsData();
            return reader(data);
        }
    }

    public TResult Mutate<TResult>(Func<DuplicateItemsData, (bool Changed, TResult Result)> mutator)
    {
        lock (_store.SyncRoot) {
            var data = _store.ReadSection<DuplicateItemsData>(SectionKey, JsonOptions) ?? new DuplicateItemsData();
            var (changed, result) = mutator(data);
            // When nothing changed, no write happens, and any edits the mutator made to data are
            // dropped.
            if (changed) _store.WriteSection(SectionKey, data, JsonOptions);
            return result;
        }
    }
}
