/*
 * Holds onboarding data in memory and persists it in two layers. Character states, account states
 * and owed rewards each go through their own row sync under a separate feature key. The section
 * itself stores only the activation time. Open caches one store per normalised path, so every
 * caller of the same file shares one instance and its Lock. Callers change Data, call Changed, and
 * later call SaveIfChanged. Loading rebuilds the dictionaries with the right comparers, and after
 * a migration it rewrites the section so that it holds only the activation time.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Text.Json;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Onboarding;

public sealed class OnboardingStore
{
    /// <summary>
    /// Feature keys under which the three row syncs keep their rows. They must stay stable, or
    /// existing rows are no longer found.
    /// </summary>
    private const string FeatureCharacters = "onboarding.char";
    private const string FeatureAccounts = "onboarding.account";
    private const string FeatureOwed = "onboarding.owed";
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };
    /// <summary>
    /// Process-wide cache keyed by the full path, or by an empty key for a store without a file.
    /// </summary>
    private static readonly ConcurrentDictionary<string, OnboardingStore> Shared =
        new(StringComparer.Ordinal);

    /// <summary>
    /// Nothing in this class takes this lock. Callers that share a store use it to serialise their
    /// access to Data.
    /// </summary>
    public object Lock { get; } = new();
    private readonly RenvolorStateStore? _stateStore;
    private readonly IRenvolorPlayerStateRowBackend? _rowBackend;
    private const string SectionKey = "onboarding";
    /// <summary>
    /// The activation time last read from or written to the section. It lets SaveIfChanged skip
    /// rewriting the section when the value has not moved.
    /// </summary>
    private DateTime _savedActivatedAtUtc;

    private readonly RenvolorFeatureRowSync<OnboardingCharacterState> _charSync = new();
    private readonly RenvolorFeatureRowSync<OnboardingAccountState> _accSync = new();
    private readonly RenvolorFeatureRowSync<List<OnboardingOwedReward>> _owedSync = new();

    private bool _changed;

    public OnboardingStore(string? filePath = null, DateTime? nowUtc = null)
    {
        _stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        _rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore?.FilePath);
        Data = Load();
        // On the very first load the activation time is stamped and the store is marked changed,
        // so the next save persists it. nowUtc lets callers fix the time.
        if (Data.ActivatedAtUtc == default)
        {
            Data.ActivatedAtUtc = nowUtc ?? DateTime.UtcNow;
            _changed = true;
        }
    }

    public static OnboardingStore Open(string fileName)
    {
        // A blank name maps to the empty key, which creates a store with no file. A relative name
        // is resolved against the application directory, so different spellings of the same file
        // share one instance.
        var normalized = string.IsNullOrWhiteSpace(fileName)
            ? string.Empty
            : Path.GetFullPath(fileName.Trim(), AppContext.BaseDirectory);
        return Shared.GetOrAdd(normalized, path => new OnboardingStore(path.Length == 0 ? null : path));
    }

    public string? FilePath => _stateStore?.FilePath;

    public OnboardingStoreData Data { get; }

    public void Changed() => _changed = true;

    public void SaveIfChanged()
    {
        // With no state store there is nothing to write, so only the flag is cleared.
        if (!_changed || _stateStore is null)
        {
            _changed = false;
            return;
        }

        _charSync.SaveChanges(_rowBackend, FeatureCharacters, Data.Characters, JsonOptions);
        _accSync.SaveChanges(_rowBackend, FeatureAccounts, Data.Accounts, JsonOptions);
        _owedSync.SaveChanges(_rowBackend, FeatureOwed, Data.Owed, JsonOptions);
        // The activation time is written only when it differs from the saved value. If the write
        // fails with an IO or access error, the saved value is left as it was, so a later save
        // attempts it again.
        if (_savedActivatedAtUtc != Data.ActivatedAtUtc)
        {
            try
            {
                _stateStore.WriteSection(SectionKey, new OnboardingStoreData { ActivatedAtUtc = Data.ActivatedAtUtc }, JsonOptions);
                _savedActivatedAtUtc = Data.ActivatedAtUtc;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                // Same transient/shared-file contract as the other stores.
            }
        }
        _changed = false;
    }

    private OnboardingStoreData Load()
    {
        if (_stateStore is null)
        {
            return new OnboardingStoreData();
        }

        var data = _stateStore.ReadSection<OnboardingStoreData>(SectionKey, JsonOptions) ?? new OnboardingStoreData();
        _savedActivatedAtUtc = data.ActivatedAtUtc;
        // The dictionaries are rebuilt so that character and owed keys compare ordinally and
        // account keys ignore case, however they were deserialised.
        data.Characters = new Dictionary<string, OnboardingCharacterState>(data.Characters, StringComparer.Ordinal);
        data.Accounts = new Dictionary<string, OnboardingAccountState>(data.Accounts, StringComparer.OrdinalIgnoreCase);
        data.Owed = new Dictionary<string, List<OnboardingOwedReward>>(data.Owed, StringComparer.Ordinal);

        // The non-short-circuit | makes all three syncs load or migrate, even when an earlier one
        // already reports a migration.
        var migrated =
            _charSync.LoadOrMigrate(_rowBackend, FeatureCharacters, data.Characters, JsonOptions)
            | _accSync.LoadOrMigrate(_rowBackend, FeatureAccounts, data.Accounts, JsonOptions)
            | _owedSync.LoadOrMigrate(_rowBackend, FeatureOwed, data.Owed, JsonOptions);
        if (migrated)
        {
            _stateStore.WriteSection(SectionKey, new OnboardingStoreData { ActivatedAtUtc = data.ActivatedAtUtc }, JsonOptions);
        }

        return data;
    }
}

/// <summary>
/// The section's shape. Only ActivatedAtUtc is written back to the section; the three dictionaries
/// are filled and saved through the row syncs.
/// </summary>
public sealed class OnboardingStoreData
{
    public DateTime ActivatedAtUtc { get; set; }

    public Dictionary<string, OnboardingCharacterState> Characters { get; set; } = new(StringComparer.Ordinal);

    public Dictionary<string, OnboardingAccountState> Accounts { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Rewards still owed to a character, keyed by character, so they
    /// survive a restart until they are paid.
    /// </summary>
    public Dictionary<string, List<OnboardingOwedReward>> Owed { get; set; } = new(StringComparer.Ordinal);
}
