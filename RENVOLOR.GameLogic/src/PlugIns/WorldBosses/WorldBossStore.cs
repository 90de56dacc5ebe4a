using System.Collections.Concurrent;
using System.Text.Json;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// What the machine remembers between restarts: which boss is due when, the ones alive, the kills and the things
/// said about them, and what each character is owed. One store per file, looked up once and kept.
/// A missing or unreadable file is a fresh start.
/// </summary>
public sealed class WorldBossStore
{
    /// <summary>The feature key the per-character ledger rows are kept under.</summary>
    private const string FeatureOwed = "worldBosses.owed";

    /// <summary>The JSON options the file is read and written with — not indented.</summary>
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    /// <summary>One store per loaded file — the plug-in and its console commands read the same one.</summary>
    private static readonly ConcurrentDictionary<string, WorldBossStore> Shared = new(StringComparer.Ordinal);

    /// <summary>One lock for this file — the tick that runs every few seconds and the console command share it.</summary>
    public object Lock { get; } = new();

    /// <summary>The applied file sections — bosses, alive, kills, announcements, week, castle-siege.</summary>
    private readonly RenvolorStateStore? _stateStore;

    /// <summary>The per-character ledger backend.</summary>
    private readonly IRenvolorPlayerStateRowBackend _rowBackend;

    /// <summary>Set when something here changed — the next save writes it.</summary>
    private bool _changed;

    /// <summary>The per-character rows the ledger loader has already fed out.</summary>
    private readonly RenvolorFeatureRowSync<List<WorldBossOwedReward>> _owedSync = new();

    /// <param name="filePath">Where the file is; defaults to the deployment's <c>worldbosses.json</c>.</param>
    public WorldBossStore(string? filePath = null)
    {
        // When no state store opens, the store is memory only and SaveIfChanged never writes.
        _stateStore = RenvolorStateStore.Open(filePath, "worldBosses");
        _rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore?.FilePath);
        Data = Load();
    }

    /// <summary>The file this holds — what a read of it names when it cannot come back.</summary>
    public string? FilePath => _stateStore?.FilePath;

    /// <summary>The file's contents. Everything else reads and writes these while holding <see cref="Lock"/>.</summary>
    public WorldBossStoreData Data { get; }

    /// <summary>This file's store, made on first use.</summary>
    public static WorldBossStore Open(string fileName)
    {
        // Relative names resolve against the application folder, so two spellings of one file
        // share a store. A blank name uses the empty key and the default file.
        string key = string.IsNullOrWhiteSpace(fileName) ? string.Empty : Path.GetFullPath(fileName.Trim(), AppContext.BaseDirectory);
        // GetOrAdd may run the factory more than once in a race, so a file can be loaded twice
        // with only one store kept.
        return Shared.GetOrAdd(key, path => new WorldBossStore(path.Length == 0 ? null : path));
    }

    /// <summary>Mark the file as needing a save. Hold <see cref="Lock"/>.</summary>
    public void Changed() => _changed = true;

    /// <summary>
    /// Write the file when something here changed since the last write — nothing each pass otherwise. A pass that
    /// marked nothing costs nothing, so the tick can call this whenever it ran without checking first.
    /// </summary>
    public void SaveIfChanged()
    {
        // Without a backing file the flag is dropped, so changes are not held for later.
        if (!_changed || _stateStore is null)
        {
            _changed = false;
            return;
        }

        // Owed is not in the section, so these rows are its only copy. Exceptions from here are
        // not caught and leave the flag set.
        _owedSync.SaveChanges(_rowBackend, FeatureOwed, Data.Owed, JsonOptions, null, true);
        try
        {
            // The flag clears only after a successful write, so an IO failure keeps it for the
            // retry.
            _stateStore.WriteSection("worldBosses", BuildServerOnlyData(Data), JsonOptions);
            _changed = false;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // Retried on the next pass.
        }
    }

    /// <summary>
    /// Owed is deliberately left out; it lives in the per-character rows under the owed feature
    /// key.
    /// </summary>
    private WorldBossStoreData BuildServerOnlyData(WorldBossStoreData src) => new()
    {
        Bosses = src.Bosses,
        Alive = src.Alive,
        Kills = src.Kills,
        Announcements = src.Announcements,
        WeekKey = src.WeekKey,
        Week = src.Week,
        CastleSiegeGuildId = src.CastleSiegeGuildId,
        CastleSiegeGuildName = src.CastleSiegeGuildName,
        LastWeek = src.LastWeek,
        PendingWeeks = src.PendingWeeks,
        PaidWeeks = src.PaidWeeks,
    };

    private WorldBossStoreData Load()
    {
        if (_stateStore is null)
            return new WorldBossStoreData();
        WorldBossStoreData data = _stateStore.ReadSection<WorldBossStoreData>("worldBosses", JsonOptions) ?? new();
        // Deserialization replaced the initializers, so these dictionaries are rebuilt with an
        // explicit ordinal comparer.
        data.Bosses = new Dictionary<string, WorldBossState>(data.Bosses, StringComparer.Ordinal);
        data.Owed = new Dictionary<string, List<WorldBossOwedReward>>(data.Owed, StringComparer.Ordinal);
        foreach (WorldBossAliveState alive in data.Alive)
            alive.Damage = new Dictionary<string, WorldBossDamageEntry>(alive.Damage, StringComparer.Ordinal);
        // When the loader reports true, the section is rewritten at once in its server-only shape.
        if (_owedSync.LoadOrMigrate(_rowBackend, FeatureOwed, data.Owed, JsonOptions, null))
            _stateStore.WriteSection("worldBosses", BuildServerOnlyData(data), JsonOptions);
        return data;
    }
}
