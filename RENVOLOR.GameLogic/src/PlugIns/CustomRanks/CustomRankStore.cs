/*
 * Keeps each character's chosen tier id and granted achievement keys in a dictionary keyed by the
 * trimmed, lower-cased name, with one instance shared per resolved backing file through Open. The
 * constructor opens the state-store section, finds the row backend for that file and loads the
 * data. Every read and write locks on the state store's SyncRoot, or on a private gate when there
 * is no state store. Reads hand out clones. Each change marks only the touched key dirty and saves
 * it as a feature row; without a state store, changes stay in memory only.
 */
using System.Collections.Concurrent;
using RENVOLOR.Persistence;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.CustomRanks;

/// <summary>
/// Per-character custom-rank state: the player's chosen tier and granted mission achievements.
/// </summary>
public sealed class CustomRankStore
{
    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { WriteIndented = false };

    /// <summary>Shared store section name.</summary>
    public const string SectionKey = "customRanks";
    /// <summary>Per-character feature row bucket key.</summary>
    public const string FeatureCharacters = "customRanks.character";

    /// <summary>
    /// Keyed by the resolved path with ordinal comparison, so two spellings that resolve to the
    /// same file share one instance and its lock.
    /// </summary>
    private static readonly ConcurrentDictionary<string, CustomRankStore> Shared =
        new(StringComparer.Ordinal);

    private readonly RenvolorStateStore? _stateStore;
    private readonly IRenvolorPlayerStateRowBackend? _rowBackend;
    private readonly CustomRankStoreData _data;
    /// <summary>
    /// Used as the lock only when no state store was opened.
    /// </summary>
    private readonly object _gate = new();
    private readonly RenvolorFeatureRowSync<CustomRankCharacterRecord> _charSync = new();

    public CustomRankStore(string? filePath = null)
    {
        _stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        _rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore?.FilePath);
        _data = Load();
    }

    /// <summary>Returns the process-local shared store endpoint for the resolved backing file.</summary>
    public static CustomRankStore Open(string? fileName)
    {
        var sanitized = string.IsNullOrWhiteSpace(fileName) ? string.Empty : fileName.Trim();
        // Blank names all share one instance created with a null path. Other names go through
        // ResolveStateFilePath first, then fall back to a full path under the application base
        // directory.
        var path = sanitized.Length == 0
            ? string.Empty
            : RenvolorStateStore.ResolveStateFilePath(sanitized) ?? Path.GetFullPath(sanitized, AppContext.BaseDirectory);
        // Under a race the factory can run more than once, but GetOrAdd stores and returns only
        // one instance.
        return Shared.GetOrAdd(path, static p => new CustomRankStore(p.Length == 0 ? null : p));
    }

    /// <summary>Gets the snapshot of a character record, or null if no state exists.</summary>
    public CustomRankCharacterRecord? GetCharacter(string? characterName)
    {
        if (string.IsNullOrWhiteSpace(characterName))
            return null;

        lock (_stateStore?.SyncRoot ?? _gate)
        {
            var key = NormalizeKey(characterName);
            // The clone copies the achievement list, so callers can't change stored state through
            // the snapshot.
            return _data.Characters.TryGetValue(key, out var record) ? Clone(record) : null;
        }
    }

    /// <summary>Selects a tier id for a character; an empty id clears the selection.</summary>
    public void SetSelection(string characterName, string? selectedRankId)
    {
        if (string.IsNullOrWhiteSpace(characterName)) return;
        var sanitized = characterName.Trim();
        var key = NormalizeKey(sanitized);
        lock (_stateStore?.SyncRoot ?? _gate)
        {
            var record = GetOrCreateMutable(key, sanitized);
            // A null id becomes an empty string, which is what clears the selection.
            record.SelectedRankId = (selectedRankId ?? string.Empty).Trim();
            SaveKeyLocked(key);
        }
    }

    /// <summary>
    /// Grants a Mission Achievement to a character.
    /// Returns false when the character already holds it.
    /// </summary>
    public bool GrantAchievement(string? characterName, string? achievementKey)
    {
        if (string.IsNullOrWhiteSpace(characterName) || string.IsNullOrWhiteSpace(achievementKey))
            return false;

        var sanitized = characterName.Trim();
        var key = NormalizeKey(sanitized);
        var trimmedAch = achievementKey.Trim();
        lock (_stateStore?.SyncRoot ?? _gate)
        {
            var record = GetOrCreateMutable(key, sanitized);
            // The duplicate check ignores case, so granting "Boss" after "boss" returns false and
            // saves nothing.
            if (record.AchievementKeys.Any(k => string.Equals(k, trimmedAch, StringComparison.OrdinalIgnoreCase)))
                return false;
            record.AchievementKeys.Add(trimmedAch);
            SaveKeyLocked(key);
            return true;
        }
    }

    /// <summary>Removes a previously granted achievement. Returns false if the character didn't hold it.</summary>
    public bool RevokeAchievement(string? characterName, string? achievementKey)
    {
        if (string.IsNullOrWhiteSpace(characterName) || string.IsNullOrWhiteSpace(achievementKey))
            return false;

        var key = NormalizeKey(characterName);
        var trimmedAch = achievementKey.Trim();
        lock (_stateStore?.SyncRoot ?? _gate)
        {
            if (!_data.Characters.TryGetValue(key, out var record))
                return false;
            // Removes every case variant of the key, and writes only when at least one entry was
            // removed.
            var changed = record.AchievementKeys.RemoveAll(k => string.Equals(k, trimmedAch, StringComparison.OrdinalIgnoreCase)) > 0;
            if (changed) SaveKeyLocked(key);
            return changed;
        }
    }

    /// <summary>Returns a snapshot of all characters that hold at least one achievement (admin list).</summary>
    public IReadOnlyList<CustomRankCharacterRecord> ListAchievementHolders()
    {
        lock (_stateStore?.SyncRoot ?? _gate)
        {
            return _data.Characters.Values
                .Where(r => r.AchievementKeys.Count > 0)
                .OrderBy(r => r.CharacterName, StringComparer.OrdinalIgnoreCase)
                .Select(Clone)
                .ToList();
        }
    }

    /// <summary>
    /// Trimming and lower-casing here, plus the case-insensitive dictionary, make " Hero" and
    /// "hero" address the same record.
    /// </summary>
    private static string NormalizeKey(string characterName) => characterName.Trim().ToLowerInvariant();

    private static CustomRankCharacterRecord Clone(CustomRankCharacterRecord source) => new()
    {
        CharacterName = source.CharacterName,
        SelectedRankId = source.SelectedRankId,
        AchievementKeys = source.AchievementKeys.ToList()
    };

    /// <summary>
    /// A new record keeps the casing of the first name seen, which ListAchievementHolders later
    /// sorts and shows.
    /// </summary>
    private CustomRankCharacterRecord GetOrCreateMutable(string key, string displayName)
    {
        if (!_data.Characters.TryGetValue(key, out var record))
        {
            record = new CustomRankCharacterRecord { CharacterName = displayName };
            _data.Characters[key] = record;
        }
        return record;
    }

    /// <summary>
    /// Callers must already hold the store lock, because the row sync reads the shared Characters
    /// dictionary.
    /// </summary>
    private void SaveKeyLocked(string key)
    {
        if (_stateStore is null)
            return;

        // Feature rows are the hot path; do not rewrite the whole state-store document.
        _charSync.MarkDirty(key);
        _charSync.SaveChanges(_rowBackend, FeatureCharacters, _data.Characters, JsonOptions);
    }

    private CustomRankStoreData Load()
    {
        if (_stateStore is null)
            return new CustomRankStoreData();

        var loaded = _stateStore.ReadSection<CustomRankStoreData>(SectionKey, JsonOptions) ?? new CustomRankStoreData();
        // Rewraps the deserialized map with a case-insensitive comparer, because the loaded
        // dictionary doesn't keep the comparer from the property initializer.
        loaded.Characters = new Dictionary<string, CustomRankCharacterRecord>(loaded.Characters, StringComparer.OrdinalIgnoreCase);

        // When the row sync reports true, the legacy section is overwritten with empty data, so
        // the section no longer holds that character data.
        if (_charSync.LoadOrMigrate(_rowBackend, FeatureCharacters, loaded.Characters, JsonOptions))
        {
            _stateStore.WriteSection(SectionKey, new CustomRankStoreData(), JsonOptions);
        }

        return loaded;
    }
}

public sealed class CustomRankStoreData
{
    public Dictionary<string, CustomRankCharacterRecord> Characters { get; set; } =
        new(StringComparer.OrdinalIgnoreCase);
}
