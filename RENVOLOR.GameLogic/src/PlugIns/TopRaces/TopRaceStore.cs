/*
 * Keeps race runs, seen markers, owed rewards and history for one state file, with one shared
 * instance per resolved path. On load, it reads a JSON section and then fills or migrates the run,
 * seen and owed maps from per-feature rows. Saving only happens after Changed has been called. It
 * writes those three maps as rows and puts only History back into the section. Callers are handed
 * the Lock object for their own coordination.
 */
using RENVOLOR.Persistence;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

public sealed class TopRaceStore
{
    // Row-based player-state persistence: high-frequency race state is one
    // tiny feature row each; only runs carrying a run end-time expire.
    private const string FeatureRuns = "topRaces.run";
    private const string FeatureSeen = "topRaces.seen";
    private const string FeatureOwed = "topRaces.owed";

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };
    /// <summary>
    /// Cache of one store per full path. The empty key stands for the store with no file.
    /// </summary>
    private static readonly ConcurrentDictionary<string, TopRaceStore> Shared =
        new(StringComparer.Ordinal);

    private const string SectionKey = "topRaces";
    private readonly RenvolorStateStore? _stateStore;
    private readonly IRenvolorPlayerStateRowBackend _rowBackend;
    /// <summary>
    /// Set by Changed and cleared only after the section write succeeds, so a failed write is
    /// retried on the next SaveIfChanged.
    /// </summary>
    private bool _changed;

    private readonly RenvolorFeatureRowSync<TopRaceRun> _runsSync = new();
    private readonly RenvolorFeatureRowSync<TopRaceSeen> _seenSync = new();
    private readonly RenvolorFeatureRowSync<List<TopRaceOwedReward>> _owedSync = new();

    public object Lock { get; } = new();

    public TopRaceStore(string? filePath = null)
    {
        // The backend is looked up from the state store's path, or from null when there is no
        // state store.
        _stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        _rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore?.FilePath);
        Data = Load();
    }

    public TopRaceStoreData Data { get; }

    public static TopRaceStore Open(string? fileName)
    {
        // Relative names resolve against the application folder, e.g. "races.json" becomes that
        // folder's races.json. A blank name maps to the empty key.
        string path = string.IsNullOrWhiteSpace(fileName)
            ? string.Empty
            : Path.GetFullPath(fileName.Trim(), AppContext.BaseDirectory);
        return Shared.GetOrAdd(path, static p => new TopRaceStore(p.Length == 0 ? null : p));
    }

    public void Changed() => _changed = true;

    public void SaveIfChanged()
    {
        // Without a state store nothing is written, and the flag is simply cleared.
        if (!_changed || _stateStore is null) { _changed = false; return; }
        // The lambda gives no expiry time for a run whose end is DateTime.MinValue or
        // DateTime.MaxValue.
        _runsSync.SaveChanges(_rowBackend, FeatureRuns, Data.Runs, JsonOptions,
            static (_, run) => run.EndUtc == DateTime.MinValue || run.EndUtc == DateTime.MaxValue ? null : run.EndUtc);
        _seenSync.SaveChanges(_rowBackend, FeatureSeen, Data.Seen, JsonOptions, null);
        _owedSync.SaveChanges(_rowBackend, FeatureOwed, Data.Owed, JsonOptions, null);
        try
        {
            // Only History goes into the section. Runs, Seen and Owed are saved as rows above.
            _stateStore.WriteSection(SectionKey, new TopRaceStoreData { History = Data.History }, JsonOptions);
            _changed = false;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // Retry next tick.
        }
    }

    private TopRaceStoreData Load()
    {
        if (_stateStore is null) return new TopRaceStoreData();
        TopRaceStoreData data = _stateStore.ReadSection<TopRaceStoreData>(SectionKey, JsonOptions)
                                ?? new TopRaceStoreData();

        // Copies the loaded maps into new dictionaries with an explicit ordinal comparer, so keys
        // match case-sensitively whatever comparer deserialization used.
        data.Runs = new Dictionary<string, TopRaceRun>(data.Runs, StringComparer.Ordinal);
        data.Seen = new Dictionary<string, TopRaceSeen>(data.Seen, StringComparer.Ordinal);
        data.Owed = new Dictionary<string, List<TopRaceOwedReward>>(data.Owed, StringComparer.Ordinal);

        // The non-short-circuit | makes all three loads run even after an earlier one reports a
        // migration.
        bool migrated =
            _runsSync.LoadOrMigrate(_rowBackend, FeatureRuns, data.Runs, JsonOptions,
                static (_, run) => run.EndUtc == DateTime.MinValue || run.EndUtc == DateTime.MaxValue ? null : run.EndUtc) |
            _seenSync.LoadOrMigrate(_rowBackend, FeatureSeen, data.Seen, JsonOptions, null) |
            _owedSync.LoadOrMigrate(_rowBackend, FeatureOwed, data.Owed, JsonOptions, null);

        // Runs here after the row loads, so runs that came from rows also get ordinal entry keys.
        foreach (TopRaceRun run in data.Runs.Values)
            run.Entries = new Dictionary<string, TopRaceEntry>(run.Entries, StringComparer.Ordinal);

        // After a migration the section is rewritten to hold only History, removing Runs, Seen and
        // Owed from it.
        if (migrated)
            _stateStore.WriteSection(SectionKey, new TopRaceStoreData { History = data.History }, JsonOptions);
        return data;
    }
}

public sealed class TopRaceStoreData
{
    public Dictionary<string, TopRaceRun> Runs { get; set; } = new(StringComparer.Ordinal);
    public Dictionary<string, TopRaceSeen> Seen { get; set; } = new(StringComparer.Ordinal);
    public List<TopRaceResult> History { get; set; } = [];

    /// <summary>Rewards a character earned while offline or with a full reactor, keyed by character name.</summary>
    public Dictionary<string, List<TopRaceOwedReward>> Owed { get; set; } = new(StringComparer.Ordinal);
}
