/*
 * Keeps per-character totals of stat points granted by consumables, loads them once at
 * construction and writes them back after every grant. Data is first read from a state-store
 * section and handed to the row sync; when LoadOrMigrate reports true, the section is rewritten
 * empty. Open caches one instance per resolved path. GetTotalClaimed and RecordGranted hold Lock
 * while they touch Data.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Talismans;

public sealed class TalismanStore
{
    public const string SectionKey = "talismans";
    public const string FeatureCharacters = "talismans.character";

    private readonly RenvolorStateStore? _stateStore;
    private readonly IRenvolorPlayerStateRowBackend? _rowBackend;
    private bool _changed;
    private readonly RenvolorFeatureRowSync<TalismanCharacterRecord> _charSync = new();
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };
    /// <summary>
    /// A process-wide cache keyed by resolved path, with the empty string standing for the default
    /// store.
    /// </summary>
    private static readonly ConcurrentDictionary<string, TalismanStore> Shared = new(StringComparer.Ordinal);

    public object Lock { get; } = new();

    public TalismanStore(string? filePath = null)
    {
        _stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        _rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore?.FilePath);
        Data = Load();
    }

    public TalismanStoreData Data { get; }

    /// <summary>
    /// A blank name maps to the empty key and the default store. Otherwise the state-store
    /// resolution is tried first, and a path relative to the application base directory is the
    /// fallback.
    /// </summary>
    public static TalismanStore Open(string? fileName)
    {
        string cacheKey = string.IsNullOrWhiteSpace(fileName)
            ? string.Empty
            : RenvolorStateStore.ResolveStateFilePath(fileName.Trim())
              ?? Path.GetFullPath(fileName.Trim(), AppContext.BaseDirectory);

        return Shared.GetOrAdd(cacheKey, key => new TalismanStore(key.Length == 0 ? null : key));
    }

    public int GetTotalClaimed(string characterId)
    {
        lock (Lock)
        {
            // Unknown characters and negative stored totals both read as 0.
            return Data.Characters.TryGetValue(characterId, out var rec) ? Math.Max(0, rec.TotalExtraStatPoints) : 0;
        }
    }

    public int RecordGranted(string characterId, string bucket, int points)
    {
        // A zero or negative grant changes nothing and only reports the current total.
        if (points <= 0)
        {
            return GetTotalClaimed(characterId);
        }

        lock (Lock)
        {
            if (!Data.Characters.TryGetValue(characterId, out var rec))
            {
                rec = new TalismanCharacterRecord();
                Data.Characters[characterId] = rec;
            }

            rec.TotalExtraStatPoints += points;
            // Per-bucket counts are kept alongside the total, with bucket keys compared without
            // case.
            rec.ByBucket[bucket] = (rec.ByBucket.TryGetValue(bucket, out var existing) ? existing : 0) + points;
            rec.UpdatedAtUtc = DateTime.UtcNow;

            // Only the changed character is marked dirty, and the save runs inside the lock on
            // every grant.
            _charSync.MarkDirty(characterId);
            _changed = true;
            SaveIfChanged();
            return rec.TotalExtraStatPoints;
        }
    }

    private void SaveIfChanged()
    {
        if (!_changed)
        {
            return;
        }

        // Without a state store the data lives only in memory, so the flag is just cleared.
        if (_stateStore is null)
        {
            _changed = false;
            return;
        }

        _charSync.SaveChanges(
            _rowBackend,
            FeatureCharacters,
            Data.Characters,
            JsonOptions,
            null,
            true);
        _changed = false;
    }

    private TalismanStoreData Load()
    {
        if (_stateStore is null)
        {
            return new TalismanStoreData();
        }

        var data = _stateStore.ReadSection<TalismanStoreData>(SectionKey, JsonOptions) ?? new TalismanStoreData();
        // The characters are copied into a dictionary with an explicit ordinal comparer, whatever
        // comparer deserialization produced.
        data.Characters = new Dictionary<string, TalismanCharacterRecord>(data.Characters, StringComparer.Ordinal);

        if (_charSync.LoadOrMigrate(_rowBackend, FeatureCharacters, data.Characters, JsonOptions))
        {
            _stateStore.WriteSection(SectionKey, new TalismanStoreData(), JsonOptions);
        }

        return data;
    }
}

public sealed class TalismanStoreData
{
    /// <summary>
    /// Keyed by character id string as passed to GetTotalClaimed and RecordGranted.
    /// </summary>
    public Dictionary<string, TalismanCharacterRecord> Characters { get; set; } = new(StringComparer.Ordinal);
}

public sealed class TalismanCharacterRecord
{
    public int TotalExtraStatPoints { get; set; }

    /// <summary>
    /// Keys are the bucket labels passed to RecordGranted, which the plug-in normalizes first.
    /// </summary>
    public Dictionary<string, int> ByBucket { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    public DateTime UpdatedAtUtc { get; set; } = DateTime.UtcNow;
}
