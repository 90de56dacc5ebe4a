using System.Collections.Concurrent;
using System.Text.Json;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>
/// The community feature's own state: the `community` section of the state
/// file, plus its own row tables for accounts, event entries and owed rewards.
/// </summary>
public sealed class CommunityStore
{
    // The community account's own row tables. Only whole changed rows
    // are written; an untouched row keeps its stored bytes.
    private const string FeatureAccounts = "community.account";
    /// <summary>
    /// These names key the row tables, so renaming one leaves its stored rows unread.
    /// </summary>
    private const string FeatureEntries = "community.entry";
    private const string FeatureOwed = "community.owed";

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    // One store per state file.
    private static readonly ConcurrentDictionary<string, CommunityStore> Shared
        = new(StringComparer.Ordinal);

    /// <summary>
    /// When this is null, nothing is read or written and Data lives only in memory.
    /// </summary>
    private readonly RenvolorStateStore? _stateStore;
    private readonly IRenvolorPlayerStateRowBackend? _rowBackend;
    private const string SectionKey = "community";
    private bool _changed;
    private readonly RenvolorFeatureRowSync<CommunityAccountState> _accSync = new();
    private readonly RenvolorFeatureRowSync<CommunityEventEntry> _entrySync = new();
    private readonly RenvolorFeatureRowSync<List<CommunityOwedReward>> _owedSync = new();

    /// <summary>
    /// No member of this class takes this lock. Guarding Data is left to callers.
    /// </summary>
    public object Lock { get; } = new();

    public CommunityStore(string? filePath = null)
    {
        _stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        _rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore?.FilePath);
        Data = Load();
    }

    public CommunityStoreData Data { get; }

    /// <summary>
    /// A blank name maps to the empty key and a store with no file. A relative name is resolved
    /// against the app's base directory, so differently written paths to one file share a store.
    /// Keys compare ordinally, so paths differing only in case get separate stores.
    /// </summary>
    public static CommunityStore Open(string fileName)
    {
        var path = string.IsNullOrWhiteSpace(fileName)
            ? string.Empty
            : Path.GetFullPath(fileName.Trim(), AppContext.BaseDirectory);

        return Shared.GetOrAdd(path, static p => new CommunityStore(p.Length == 0 ? null : p));
    }

    /// <summary>
    /// Registers a change to the community state since the last
    /// <see cref="SaveIfChanged"/>.
    /// </summary>
    public void Changed() => _changed = true;

    public void SaveIfChanged()
    {
        // With no state file, the change flag is cleared and nothing is written.
        if (!_changed || _stateStore == null)
        {
            _changed = false;
            return;
        }

        // Only the tables that hold changed rows are rewritten; an
        // untouched row keeps its stored bytes.
        _accSync.SaveChanges(_rowBackend, FeatureAccounts, Data.Accounts, JsonOptions);
        _entrySync.SaveChanges(_rowBackend, FeatureEntries, Data.Entries, JsonOptions);
        _owedSync.SaveChanges(_rowBackend, FeatureOwed, Data.Owed, JsonOptions);

        // The section keeps only what has no table of its own.
        var rest = new CommunityStoreData
        {
            PaidDiscordUsers = Data.PaidDiscordUsers,
            CodeAccounts = Data.CodeAccounts,
            Highlights = Data.Highlights
        };

        // Tables are written before the section. If the section write fails with an I/O or access
        // error, the flag stays set and the next call retries. Any other exception propagates.
        try
        {
            _stateStore.WriteSection(SectionKey, rest, JsonOptions);
            _changed = false;
        }
        catch (IOException)
        {
            // Next save attempt writes it.
        }
        catch (UnauthorizedAccessException)
        {
            // Next save attempt writes it.
        }
    }

    /// <summary>
    /// Dictionaries are copied with an explicit ordinal comparer, so "Bob" and "bob" stay distinct
    /// keys.
    /// </summary>
    private CommunityStoreData Load()
    {
        if (_stateStore == null)
        {
            return new CommunityStoreData();
        }

        var data = _stateStore.ReadSection<CommunityStoreData>(SectionKey, JsonOptions) ?? new CommunityStoreData();

        data.Accounts = new Dictionary<string, CommunityAccountState>(data.Accounts, StringComparer.Ordinal);
        data.PaidDiscordUsers = new Dictionary<string, string>(data.PaidDiscordUsers, StringComparer.Ordinal);
        data.Entries = new Dictionary<string, CommunityEventEntry>(data.Entries, StringComparer.Ordinal);
        data.CodeAccounts = new Dictionary<string, string>(data.CodeAccounts, StringComparer.Ordinal);
        data.Owed = new Dictionary<string, List<CommunityOwedReward>>(data.Owed, StringComparer.Ordinal);

        // The tables are seeded from what the section still holds, and the
        // section is written back without them. Each table migrates on its own.
        var accountsMoved = _accSync.LoadOrMigrate(_rowBackend, FeatureAccounts, data.Accounts, JsonOptions);
        var entriesMoved = _entrySync.LoadOrMigrate(_rowBackend, FeatureEntries, data.Entries, JsonOptions);
        var owedMoved = _owedSync.LoadOrMigrate(_rowBackend, FeatureOwed, data.Owed, JsonOptions);

        // The section is rewritten only when at least one table was seeded from it. It then keeps
        // only the data that has no table.
        if (accountsMoved | entriesMoved | owedMoved)
        {
            _stateStore.WriteSection(SectionKey, new CommunityStoreData
            {
                PaidDiscordUsers = data.PaidDiscordUsers,
                CodeAccounts = data.CodeAccounts,
                Highlights = data.Highlights
            }, JsonOptions);
        }

        return data;
    }
}

/// <summary>
/// This shape is also the section's. After a save, Accounts, Entries and Owed stay empty there
/// because their rows live in tables.
/// </summary>
public sealed class CommunityStoreData
{
    // Account name → state. Stored in its own `community.account` table.
    public Dictionary<string, CommunityAccountState> Accounts { get; set; }
        = new(StringComparer.Ordinal);

    // Paid Discord account id → account name.
    public Dictionary<string, string> PaidDiscordUsers { get; set; }
        = new(StringComparer.Ordinal);

    // Event entries. Stored in its own `community.entry` table.
    public Dictionary<string, CommunityEventEntry> Entries { get; set; }
        = new(StringComparer.Ordinal);

    // Code → account name.
    public Dictionary<string, string> CodeAccounts { get; set; }
        = new(StringComparer.Ordinal);

    // Rewards still owed. Stored in its own `community.owed` table.
    public Dictionary<string, List<CommunityOwedReward>> Owed { get; set; }
        = new(StringComparer.Ordinal);

    // Recent community activity.
    public List<CommunityHighlight> Highlights { get; set; } = [];
}
