/*
 * Provides the stack-limit resolver for ItemExtensions. Configure parses each kind's
 * "group:from-to" strings into a lookup by (group, number), publishes it as an immutable snapshot
 * and installs Resolve as the hook. Resolve reads that snapshot and, for kinds that are not free,
 * asks whether the current player's login has unlocked the kind. Unlocks are cached per login in a
 * concurrent dictionary. They are loaded lazily from the row backend of the state file, and
 * AddUnlock writes the set there before replacing the cached copy.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.ItemStacks;

/// <summary>
/// Couples <see cref="ItemExtensions.StackLimit"/> to a loaded <see cref="ItemStackConfiguration"/>.
/// The stack limit of a configured kind is the larger of its configured limit and the definition's
/// durability. Free kinds always carry that; the rest need an unlocked account.
/// </summary>
public static class ItemStackRules
{
    /// <summary>
    /// Row key for unlock lists; each row's ScopeId is the login.
    /// </summary>
    public const string AccountFeatureKey = "itemStacks.account";

    /// <summary>
    /// The player behind the current asynchronous call chain.
    /// </summary>
    private static readonly AsyncLocal<Player?> CurrentPlayerHolder = new();

    /// <summary>
    /// Both the login keys and each stored set compare case-insensitively.
    /// </summary>
    private static readonly ConcurrentDictionary<string, HashSet<string>> UnlocksByLogin = new(StringComparer.OrdinalIgnoreCase);

    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

    /// <summary>
    /// Always replaced whole; readers copy it to a local once, so the configuration and kinds they
    /// use come from the same snapshot.
    /// </summary>
    private static volatile Snapshot? _snapshot;

    /// <summary>
    /// The player whose items are resolved; items resolved without a player skip the plug-in check.
    /// </summary>
    public static Player? CurrentPlayer
    {
        get => CurrentPlayerHolder.Value;
        // AsyncLocal flows into awaited continuations, but a value set inside an async method does
        // not reach the caller after it returns.
        set => CurrentPlayerHolder.Value = value;
    }

    /// <summary>Copy of the active configuration for sibling components, or null while unconfigured.</summary>
    public static ItemStackConfiguration? Configuration => _snapshot?.Configuration;

    public static void Configure(ItemStackConfiguration? configuration)
    {
        if (configuration is null)
        {
            _snapshot = null;
            ItemExtensions.StackLimit = null;

            return;
        }

        Dictionary<(byte Group, short Number), ItemStackKind> kinds = new();

        foreach (ItemStackKind kind in configuration.Kinds)
        {
            foreach (string range in kind.Items)
            {
                foreach (var item in ParseRange(range))
                {
                    // TryAdd means the first kind listing an item wins and later ones are ignored;
                    // malformed ranges add nothing.
                    kinds.TryAdd(item, kind);
                }
            }
        }

        // Published before the hook is installed, so Resolve never runs without a snapshot.
        _snapshot = new Snapshot(configuration, kinds);
        ItemExtensions.StackLimit = Resolve;
    }

    public static ItemStackKind? KindOf(byte group, short number)
    {
        Snapshot? snapshot = _snapshot;

        return snapshot is not null && snapshot.Kinds.TryGetValue((group, number), out ItemStackKind? kind)
            ? kind
            : null;
    }

    public static bool IsUnlocked(string login, string kindKey) => UnlocksOf(login).Contains(kindKey);

    /// <summary>Cached per login.</summary>
    public static IReadOnlySet<string> UnlocksOf(string login)
    {
        if (string.IsNullOrWhiteSpace(login))
        {
            // A blank login gets a fresh empty set, and nothing is loaded or cached.
            return new HashSet<string>();
        }

        // Under concurrent first access LoadUnlocks may run more than once, but only one result is
        // kept.
        return UnlocksByLogin.GetOrAdd(login, LoadUnlocks);
    }

    public static void AddUnlock(string login, string kindKey)
    {
        // Works on a copy so readers of the cached set never see it change.
        HashSet<string> unlocks = new(UnlocksOf(login), StringComparer.OrdinalIgnoreCase) { kindKey };

        IRenvolorPlayerStateRowBackend backend = Backend();

        backend.EnsureSchema();
        backend.UpsertBatch(
        [
            new RenvolorFeatureRow(AccountFeatureKey, login, JsonSerializer.Serialize(new AccountUnlocks
            {
                Unlocked = unlocks.Order(StringComparer.Ordinal).ToList()
            }, JsonOptions), DateTime.UtcNow)
        ], []);
        // The cache is replaced only after the upsert returns; if writing throws, the old unlocks
        // stay cached.
        UnlocksByLogin[login] = unlocks;
    }

    /// <summary>Drops cached unlocks so they are re-read from persistence.</summary>
    public static void ResetCache() => UnlocksByLogin.Clear();

    public static int? Resolve(Item item)
    {
        Snapshot? snapshot = _snapshot;
        ItemStackConfiguration? configuration = snapshot?.Configuration;

        // A missing or disabled configuration yields null, and so does every other failed check
        // below.
        if (configuration?.Enabled != true)
        {
            return null;
        }

        Player? player = CurrentPlayer;

        if (player is not null && ItemStackPlugIn.Get(player.GameContext) is null)
        {
            return null;
        }

        ItemDefinition? definition = item.Definition;

        if (definition is null || !snapshot!.Kinds.TryGetValue((definition.Group, definition.Number), out var kind))
        {
            return null;
        }

        // Limit is clamped, e.g. 0 becomes 1 and 300 becomes 255.
        int limit = Math.Clamp(kind.Limit, 1, 255);

        // Free kinds and stacks already above one skip the unlock check. With limit 50, a
        // definition durability of 1 gives 50 and a durability of 100 gives 100.
        if (kind.Free || item.Durability > 1.0)
        {
            return Math.Max(limit, definition.Durability);
        }

        string? login = CurrentPlayer?.Account?.LoginName;

        if (string.IsNullOrEmpty(login) || !IsUnlocked(login, kind.Key))
        {
            return null;
        }

        return Math.Max(limit, definition.Durability);
    }

    internal static IEnumerable<(byte Group, short Number)> ParseRange(string range)
    {
        // Accepts "14:13" or "14:13-15"; the latter yields (14,13), (14,14) and (14,15).
        string[] parts = range.Split(':', 2, StringSplitOptions.TrimEntries);

        if (parts.Length != 2 || !byte.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out byte group))
        {
            yield break;
        }

        string[] bounds = parts[1].Split('-', 2, StringSplitOptions.TrimEntries);

        if (!short.TryParse(bounds[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out short from))
        {
            yield break;
        }

        short to = from;

        // A bad upper bound yields nothing, and if from is greater than to the loop never runs.
        if (bounds.Length == 2 && !short.TryParse(bounds[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out to))
        {
            yield break;
        }

        // The number >= 0 check makes negative starts yield nothing. It also ends the loop when to
        // is short.MaxValue, because number++ then wraps to -32768.
        for (short number = from; number <= to && number >= 0; number++)
        {
            yield return (group, number);
        }
    }

    private static HashSet<string> LoadUnlocks(string login)
    {
        // Scans every row under the key and takes the first whose scope matches the login
        // case-insensitively.
        RenvolorFeatureRow? row = Backend().LoadAll(AccountFeatureKey)
            .FirstOrDefault(r => string.Equals(r.ScopeId, login, StringComparison.OrdinalIgnoreCase));

        AccountUnlocks? unlocks = row is null ? null : JsonSerializer.Deserialize<AccountUnlocks>(row.PayloadJson, JsonOptions);

        // A missing row or a null list gives an empty set.
        return new HashSet<string>(unlocks?.Unlocked ?? [], StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The row backend registered for the configured state file.
    /// </summary>
    private static IRenvolorPlayerStateRowBackend Backend()
    {
        string? fileName = _snapshot?.Configuration.FileName;
        // Falls back to the default file name when none is configured, and to its full path when
        // resolution returns null.
        string statePath = RenvolorStateStore.ResolveStateFilePath(
                           string.IsNullOrWhiteSpace(fileName) ? "renvolor-state.json" : fileName.Trim())
                       ?? Path.GetFullPath("renvolor-state.json");

        return RenvolorPlayerStateRowStoreRegistry.GetBackend(statePath);
    }

    private sealed record Snapshot(
        ItemStackConfiguration Configuration,
        Dictionary<(byte Group, short Number), ItemStackKind> Kinds);

    private sealed class AccountUnlocks
    {
        public List<string> Unlocked { get; set; } = [];
    }
}
