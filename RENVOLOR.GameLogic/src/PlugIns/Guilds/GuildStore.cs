/*
 * Per-file persistence for guild data, shared through Open so each resolved path has one instance.
 * The constructor opens the "guilds" section of a state file, finds the row backend for that same
 * file, and loads. Load merges section data with row storage and rebuilds Guid-keyed guilds from
 * string rows. Callers change Data, call Changed, then SaveIfChanged writes the rows and a section
 * that holds only the non-row fields.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Guilds;

/// <summary>
/// Durable persistence for the guild system: the last finished week, pending and paid weeks,
/// siege results, and the per-day/per-week helpers. Guild progress, today's counters and owed
/// rewards are kept in row storage; the rest is written as its own section of the state store.
/// </summary>
public sealed class GuildStore
{
    /// <summary>
    /// Row storage feature names; these are the keys the guild, today and owed rows are saved and
    /// loaded under.
    /// </summary>
    private const string FeatureGuilds = "guilds.guild";
    private const string FeatureToday = "guilds.today";
    private const string FeatureOwed = "guilds.owed";

    private const string SectionKey = "guilds";

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = false,
    };

    /// <summary>
    /// Cache of stores keyed by full path, compared ordinally; a blank file name uses the empty key
    /// and gives a store with no path.
    /// </summary>
    private static readonly ConcurrentDictionary<string, GuildStore> Shared =
        new(StringComparer.Ordinal);

    /// <summary>
    /// May be null; every save and load checks for it, and with no store the data lives only in
    /// memory.
    /// </summary>
    private readonly RenvolorStateStore? _stateStore;
    private readonly IRenvolorPlayerStateRowBackend? _rowBackend;
    private bool _changed;
    /// <summary>
    /// One sync object per row feature, kept for the store's lifetime and used by both Load and
    /// SaveIfChanged.
    /// </summary>
    private readonly RenvolorFeatureRowSync<GuildProgress> _guildSync = new();
    private readonly RenvolorFeatureRowSync<int> _todaySync = new();
    private readonly RenvolorFeatureRowSync<List<GuildOwedReward>> _owedSync = new();

    public object Lock { get; } = new();

    /// <summary>
    /// The state store is opened first because the row backend is looked up by its file path, and
    /// Load needs both.
    /// </summary>
    public GuildStore(string? filePath = null)
    {
        _stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        _rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore?.FilePath);
        Data = Load();
    }

    public GuildStoreData Data { get; }

    /// <summary>
    /// Relative names resolve against AppContext.BaseDirectory, so "guilds.json" and
    /// "./guilds.json" share one instance. Under a race, GetOrAdd may build more than one store,
    /// but only one is kept.
    /// </summary>
    public static GuildStore Open(string fileName)
    {
        var key = string.IsNullOrWhiteSpace(fileName)
            ? string.Empty
            : Path.GetFullPath(fileName.Trim(), AppContext.BaseDirectory);
        return Shared.GetOrAdd(key, p => new GuildStore(p.Length == 0 ? null : p));
    }

    /// <summary>Marks the store dirty so the next <see cref="SaveIfChanged"/> writes it.</summary>
    public void Changed() => _changed = true;

    /// <summary>
    /// Row data is saved before the section. The dirty flag is cleared only after the section write
    /// succeeds, so an IOException or UnauthorizedAccessException leaves it set and the next call
    /// tries again. With no state store, the flag is simply cleared.
    /// </summary>
    public void SaveIfChanged()
    {
        if (!_changed || _stateStore is null)
        {
            _changed = false;
            return;
        }

        // Guild ids are turned into strings because row sync works with string keys.
        var guildRows = Data.Guilds.ToDictionary(
            p => p.Key.ToString(),
            p => p.Value,
            StringComparer.Ordinal);
        _guildSync.SaveChanges(_rowBackend, FeatureGuilds, guildRows, JsonOptions);
        _todaySync.SaveChanges(_rowBackend, FeatureToday, Data.Today, JsonOptions);
        _owedSync.SaveChanges(_rowBackend, FeatureOwed, Data.Owed, JsonOptions);

        // Section blob keeps meta + week/siege results; guilds, today and owed live in row storage.
        try
        {
            _stateStore.WriteSection(SectionKey, BuildServerOnlyData(Data), JsonOptions);
            _changed = false;
        }
        catch (IOException) { /* transient; retried on the next save */ }
        catch (UnauthorizedAccessException) { }
    }

    /// <summary>
    /// Copies only the meta, week and siege fields. Guilds, Today and Owed keep their empty
    /// defaults, so row data is not stored twice; the lists are assigned by reference.
    /// </summary>
    private GuildStoreData BuildServerOnlyData(GuildStoreData src) =>
        new()
        {
            DayKey = src.DayKey,
            WeekKey = src.WeekKey,
            LastWeek = src.LastWeek,
            PendingWeeks = src.PendingWeeks,
            PaidWeeks = src.PaidWeeks,
            Sieges = src.Sieges,
        };

    private GuildStoreData Load()
    {
        if (_stateStore is null)
        {
            return new GuildStoreData();
        }

        var data = _stateStore.ReadSection<GuildStoreData>(SectionKey, JsonOptions) ?? new GuildStoreData();
        // Copies rebuilt with ordinal comparers; these copies are the dictionaries handed to row
        // sync.
        data.Today = new Dictionary<string, int>(data.Today, StringComparer.Ordinal);
        data.Owed = new Dictionary<string, List<GuildOwedReward>>(data.Owed, StringComparer.Ordinal);
        var guildRows = data.Guilds.ToDictionary(
            p => p.Key.ToString(),
            p => p.Value,
            StringComparer.Ordinal);
        var loaded = _guildSync.LoadOrMigrate(_rowBackend, FeatureGuilds, guildRows, JsonOptions);
        var todayLoaded = _todaySync.LoadOrMigrate(_rowBackend, FeatureToday, data.Today, JsonOptions);
        var owedLoaded = _owedSync.LoadOrMigrate(_rowBackend, FeatureOwed, data.Owed, JsonOptions);
        // The guild table is rebuilt from guildRows after sync, and keys that are not valid Guids
        // are silently dropped.
        data.Guilds = guildRows
            .Select(kv => (Ok: Guid.TryParse(kv.Key, out var id), Id: id, Guild: kv.Value))
            .Where(x => x.Ok)
            .ToDictionary(x => x.Id, x => x.Guild);
        foreach (var g in data.Guilds.Values)
        {
            g.WeekMembers = new Dictionary<string, long>(g.WeekMembers, StringComparer.Ordinal);
        }

        // When any sync call reports true, the section is rewritten at once with only the non-row
        // fields.
        if (loaded || todayLoaded || owedLoaded)
        {
            _stateStore.WriteSection(SectionKey, BuildServerOnlyData(data), JsonOptions);
        }

        return data;
    }
}
