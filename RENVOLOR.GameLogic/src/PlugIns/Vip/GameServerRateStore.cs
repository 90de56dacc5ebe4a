/*
 * Keeps per-server drop and Zen multipliers in memory and answers whether a server's join
 * requirements make it VIP-only. The multipliers are loaded once from a shared state file and
 * written back through a per-row backend. Open resolves a file name to a full path and caches one
 * instance per path, so callers naming the same file share the same entries and lock. Reads and
 * writes lock the state store's SyncRoot when a state store exists, otherwise a private gate.
 * Every rate passes through NormalizeRate both when stored and when read.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Persistence;
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json;
namespace RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>Stores the drop and Zen rates per game server and evaluates the VIP-only join rule.</summary>
public sealed class GameServerRateStore
{
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };
    /// <summary>
    /// One instance per resolved path, compared ordinally; the empty key stands for a store opened
    /// without a file.
    /// </summary>
    private static readonly ConcurrentDictionary<string, GameServerRateStore> Shared = new(StringComparer.Ordinal);
    public const string SectionKey = "serverRates";
    public const string FeatureServerRates = "server.rates";
    private readonly Dictionary<string, ServerRatesEntry> _entries;

    private readonly object _gate = new();
    private readonly RenvolorStateStore? _stateStore;
    private readonly IRenvolorPlayerStateRowBackend _rowBackend;
    private readonly RenvolorFeatureRowSync<ServerRatesEntry> _sync = new();

    public GameServerRateStore(string? filePath = null)
    {
        _stateStore = RenvolorStateStore.Open(filePath: filePath,
                                          legacySectionKey: SectionKey);
        _rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore?.FilePath);
        // Loading comes last because Load needs both the state store and the row backend assigned
        // above.
        _entries = Load();
    }
    public static GameServerRateStore OpenDefault()
        => Open("renvolor-state.json");

    public static GameServerRateStore Open(string fileName)
    {
        // A blank or whitespace name becomes the empty key; otherwise surrounding spaces are
        // trimmed before resolving.
        var normalized = string.IsNullOrWhiteSpace(fileName)
                             ? string.Empty
                             : fileName.Trim();
        // The state store's resolver is tried first, and only if it returns null is the name made
        // absolute against the application base directory.
        var path       = normalized.Length == 0
                             ? string.Empty
                             : RenvolorStateStore.ResolveStateFilePath(normalized)
                             ?? Path.GetFullPath(normalized,
                                                 AppContext.BaseDirectory);
        // Under contention GetOrAdd may run the factory more than once, but only one instance is
        // kept and returned to every caller.
        return Shared.GetOrAdd(path,
                               p => new GameServerRateStore(p.Length == 0 ? null : p));
    }

    /// <summary>
    /// A null definition, a null requirement list or a list without a VIP requirement all yield
    /// false.
    /// </summary>
    public static bool IsVipOnly(GameServerDefinition? definition)
        => definition?.JoinRequirements
                     ?.Any(IsVipRequirement)
        is true;

    public static bool IsVipOnly(IGameServerContext? context)
        => context?.JoinRequirements
                  ?.Any(IsVipRequirement)
        is true;

    /// <summary>
    /// Matches only when the minimum value is at least 1 and the requirement's attribute has an id
    /// equal to IsVip's; a null attribute fails the pattern.
    /// </summary>
    public static bool IsVipRequirement(AttributeRequirement requirement)
        => requirement is
           {
               MinimumValue: >= 1,
               Attribute.Id: { } id,
           }
        && id == Stats.IsVip.Id;
    public (float DropRate, float ZenRate) GetRates(byte serverId)
    {
        var key = KeyOf(serverId);

        // The state store's lock is used when there is one, else the private gate, so reads never
        // see a half-applied SetRates.
        lock (_stateStore?.SyncRoot ?? _gate)
        {
            if (_entries.TryGetValue(key, out var entry))
            {
                return ( NormalizeRate(entry.DropRate),
                         NormalizeRate(entry.ZenRate) );
            }

            // A server without a stored entry runs at the neutral 1x rates.
            return ( 1F, 1F );
        }
    }

    public ServerRatesEntry SetRates(byte serverId, float dropRate, float zenRate)
    {
        var key = KeyOf(serverId);

        var entry = new ServerRatesEntry
        {
            ServerId = serverId,
            DropRate = NormalizeRate(dropRate),
            ZenRate = NormalizeRate(zenRate),
        };

        lock (_stateStore?.SyncRoot ?? _gate)
        {
            // Insert or overwrite under the lock, then mark only this key dirty before handing the
            // whole map to SaveChanges under the feature name.
            _entries[key] = entry;
            _sync.MarkDirty(key);
            _sync.SaveChanges(_rowBackend, FeatureServerRates, _entries,
                              JsonOptions);
        }

        // A fresh copy is returned, so the caller cannot change the stored entry's values.
        return new ServerRatesEntry
        {
            ServerId = entry.ServerId,
            DropRate = entry.DropRate,
            ZenRate = entry.ZenRate,
        };
    }

    /// <summary>
    /// Invariant formatting keeps keys such as "5" the same under any culture.
    /// </summary>
    private static string KeyOf(byte serverId)
        => serverId.ToString(CultureInfo.InvariantCulture);

    /// <summary>
    /// Example: NaN, infinity, -2 or 0 become 1, 0.05 is raised to 0.1, and 3 stays 3.
    /// </summary>
    private static float NormalizeRate(float value)
    {
        if (!float.IsFinite(value) || value <= 0)
        {
            return 1F;
        }

        return Math.Max(0.1F, value);
    }

    private Dictionary<string, ServerRatesEntry> Load()
    {
        Dictionary<string, ServerRatesEntry>? entries =
            _stateStore?.ReadSection<Dictionary<string, ServerRatesEntry>>(SectionKey,
                                                                           JsonOptions);
        // A missing section or no state store starts from an empty ordinal-keyed map.
        entries ??= new Dictionary<string, ServerRatesEntry>(StringComparer.Ordinal);
        // When LoadOrMigrate returns true, the resulting entries are written back under
        // SectionKey.
        if (_sync.LoadOrMigrate(_rowBackend, FeatureServerRates, entries, JsonOptions))
        {
            _stateStore?.WriteSection(SectionKey, entries, JsonOptions);
        }

        return entries;
    }
}

/// <summary>Authoritative stored drop and Zen multipliers for a game-server process.</summary>
public sealed class ServerRatesEntry
{
    /// <summary>Gets or sets the hosting server's server identifier.</summary>
    public byte ServerId { get; set; }
    /// <summary>Gets or sets the public drop-rate multiplier. Values of zero or below are normalised to one.</summary>
    public float DropRate { get; set; } = 1F;
    /// <summary>Gets or sets the Zen multiplier. Values of zero or below are normalised to one.</summary>
    public float ZenRate { get; set; } = 1F;
}
