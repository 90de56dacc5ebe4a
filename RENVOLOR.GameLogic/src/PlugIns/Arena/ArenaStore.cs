using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

using RENVOLOR.Persistence;

/// <summary>
/// The arena's durable state: per-player seasonal records and weekly guild tournament records, kept in an
/// <c>renvolor-state.json</c> section shared with the rest of the hot-path store.
/// </summary>
/// <remarks>
/// Reads and writes run under the state store's lock; a reported change rewrites the whole section.
/// </remarks>
public sealed class ArenaStore
{
    private const string SectionKey = "arena";

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = false,
    };

    private readonly RenvolorStateStore _store;

    private ArenaStore(RenvolorStateStore store)
    {
        _store = store;
    }

    /// <summary>
    /// Opens the arena store over the configured <c>renvolor-state.json</c> path, or over a fresh temporary file when
    /// the path is missing or can't be opened (the records then last for the process's life).
    /// </summary>
    public static ArenaStore Open(string filePath)
    {
        // A blank path, or an Open that yields null, falls back to a new, uniquely named temporary
        // file, which a later process won't find again.
        var store = string.IsNullOrWhiteSpace(filePath) ? null : RenvolorStateStore.Open(filePath);
        store ??= new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-arena-{Guid.NewGuid():N}.json"));
        return new ArenaStore(store);
    }

    /// <summary>
    /// Runs <paramref name="reader"/> over the section under the lock.
    /// </summary>
    public TResult Read<TResult>(Func<ArenaStoreData, TResult> reader)
    {
        lock (_store.SyncRoot)
        {
            // A missing section reads as an empty record set, so the reader is never handed null.
            var data = _store.ReadSection<ArenaStoreData>(SectionKey, JsonOptions) ?? new ArenaStoreData();
            // The reader runs while the lock is held, so slow work inside it blocks every other
            // arena read and write.
            return reader(data);
        }
    }

    /// <summary>
    /// Runs <paramref name="mutator"/> over the section under the lock and rewrites it when it reports a change.
    /// </summary>
    public TResult Mutate<TResult>(Func<ArenaStoreData, (bool Changed, TResult Result)> mutator)
    {
        lock (_store.SyncRoot)
        {
            var data = _store.ReadSection<ArenaStoreData>(SectionKey, JsonOptions) ?? new ArenaStoreData();
            var (changed, result) = mutator(data);
            // Edits made to the data while reporting no change are not written and are lost on the
            // next read.
            if (changed)
            {
                // The whole section is rewritten, not just the changed records.
                _store.WriteSection(SectionKey, data, JsonOptions);
            }

            return result;
        }
    }
}

/// <summary>
/// The persisted arena section.
/// </summary>
public sealed class ArenaStoreData
{
    /// <summary>The per-player seasonal records, keyed by login name.</summary>
    public Dictionary<string, ArenaPlayerRecord> Players { get; set; } = [];

    /// <summary>The weekly guild tournament records, keyed by guild name.</summary>
    public Dictionary<string, ArenaGuildRecord> Guilds { get; set; } = [];

    /// <summary>
    /// The ISO week (<c>yyyy-Www</c>) the guild champion's points were last paid in; empty before the first
    /// payout. Persisted so a restart in the same week can't pay twice.
    /// </summary>
    public string ChampionPaidWeek { get; set; } = string.Empty;
}
