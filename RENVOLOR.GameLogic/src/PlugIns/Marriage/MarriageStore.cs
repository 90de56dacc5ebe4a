using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Marriage;

/// <summary>
/// Holds the "marriage" section of the shared state store. Every access runs under the store's
/// SyncRoot lock.
/// </summary>
public sealed class MarriageStore
{
    private readonly RenvolorStateStore _store;
    private const string SectionKey = "marriage";

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = false,
    };

    private MarriageStore(RenvolorStateStore store)
    {
        _store = store;
    }

    /// <summary>
    /// Opens the shared server state document under its own top-level section key
    /// ("marriage"), falling back to a temporary file when no usable path is given.
    /// </summary>
    public static MarriageStore Open(string filePath) =>
        new((string.IsNullOrWhiteSpace(filePath) ? null : RenvolorStateStore.Open(filePath, null))
            ?? new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-marriage-{Guid.NewGuid():N}.json"), null));

    public TResult Read<TResult>(Func<MarriageStoreData, TResult> reader)
    {
        // The reader runs while the lock is held, so the data it sees cannot be rewritten
        // mid-read.
        lock (_store.SyncRoot)
        {
            MarriageStoreData data = ReadData();
            return reader(data);
        }
    }

    public TResult Mutate<TResult>(Func<MarriageStoreData, (bool Changed, TResult Result)> mutator)
    {
        lock (_store.SyncRoot)
        {
            MarriageStoreData data = ReadData();
            (bool changed, TResult result) = mutator(data);
            // The section is written only when the mutator reports Changed. Edits made under a
            // false flag are never persisted.
            if (changed)
            {
                _store.WriteSection(SectionKey, data, JsonOptions);
            }

            return result;
        }
    }

    /// <summary>
    /// A missing section is treated as empty data, never null.
    /// </summary>
    private MarriageStoreData ReadData() =>
        _store.ReadSection<MarriageStoreData>(SectionKey, JsonOptions) ?? new MarriageStoreData();
}

public sealed class MarriageStoreData
{
    public List<MarriageCoupleEntry> Couples { get; set; } = [];

    /// <summary>
    /// Per-character UTC expiry of the divorce re-marry cooldown, keyed
    /// case-insensitively by character name.
    /// </summary>
    public Dictionary<string, DateTime> RemarryCooldownUntilUtc { get; set; } =
        new(StringComparer.OrdinalIgnoreCase);
}
