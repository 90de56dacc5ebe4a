using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.LuckyNumber;

/// <summary>
/// Tiny facade over <see cref="RenvolorStateStore"/> for Lucky Number's JSON blobs — the round, picks,
/// winners, and the per-account owed-reward backlog.
/// </summary>
public sealed class LuckyNumberStore
{
    private const string SectionKey = "luckyNumber";
    /// <summary>
    /// Pruning keeps the 30 newest rounds by ordinal DateKey. Because keys are yyyy-MM-dd, ordinal
    /// order is date order. Pruning runs only on a write that reported a change.
    /// </summary>
    private const int MaxStoredRounds = 30; // keep ~a month of history; older rounds prune on write
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    private readonly RenvolorStateStore _store;

    private LuckyNumberStore(RenvolorStateStore store)
    {
        _store = store;
    }

    /// <summary>Open (or share) the canonical state file, falling back to a temp file if the path is empty.</summary>
    public static LuckyNumberStore Open(string filePath)
    {
        var store = string.IsNullOrWhiteSpace(filePath) ? null : RenvolorStateStore.Open(filePath);
        // An empty path, or a null from Open, gets a temp file with a fresh GUID. Each such store
        // therefore has its own private state.
        store ??= new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-lucky-{Guid.NewGuid():N}.json"), null);
        return new LuckyNumberStore(store);
    }

    /// <summary>Run <paramref name="reader"/> against the current state without mutating it.</summary>
    public TResult Read<TResult>(Func<LuckyNumberStoreData, TResult> reader)
    {
        // SyncRoot belongs to the shared state store, so this lock also serializes other users of
        // the same file.
        lock (_store.SyncRoot)
        {
            var data = _store.ReadSection<LuckyNumberStoreData>(SectionKey, JsonOptions) ?? new LuckyNumberStoreData();
            return reader(data);
        }
    }

    /// <summary>
    /// Run <paramref name="mutator"/> against the state and persist the result. Trims old rounds so
    /// the file never grows without bound.
    /// </summary>
    public TResult Mutate<TResult>(Func<LuckyNumberStoreData, (bool Changed, TResult Result)> mutator)
    {
        lock (_store.SyncRoot)
        {
            var data = _store.ReadSection<LuckyNumberStoreData>(SectionKey, JsonOptions) ?? new LuckyNumberStoreData();
            var (changed, result) = mutator(data);
            // When the mutator reports no change, nothing is written, but its result is still
            // returned.
            if (changed)
            {
                if (data.Rounds.Count > MaxStoredRounds)
                {
                    data.Rounds = data.Rounds
                        .OrderByDescending(r => r.DateKey, StringComparer.Ordinal)
                        .Take(MaxStoredRounds)
                        .ToList();
                }

                _store.WriteSection(SectionKey, data, JsonOptions);
            }

            return result;
        }
    }
}
