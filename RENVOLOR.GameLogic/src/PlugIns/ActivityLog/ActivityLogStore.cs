/*
 * Keeps staff activity records for one resolved state-file path, writing them as JSON rows to the
 * player-state row backend and mirroring them in an in-memory dictionary keyed by Id. Open returns
 * one shared instance per path; Append writes at once under the lock, while Enqueue only queues,
 * and FlushPending or FlushAllPending later drain the queue in batches of up to BatchSize. Query
 * merges queued, retrying and cached records and filters them in memory. QueryRecent,
 * QueryItemHistory and QueryPvpKills ask the backend for pages when it implements the row-query
 * interface and otherwise fall back to Query. ArchiveExpired deletes old rows and reloads the
 * cache.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.ActivityLog;

/// <summary>Bounded, append-oriented storage for staff activity records.</summary>
public sealed class ActivityLogStore
{
    /// <summary>
    /// Feature key stamped on every row this store writes, loads, pages or archives.
    /// </summary>
    public const string FeatureKey = "activityLog.entry";
    internal const int BatchSize = 256, QueueCapacity = 4096;
    /// <summary>
    /// Static, so the sequence part of generated Ids keeps rising across all stores in the process.
    /// </summary>
    private static long _sequence;
    private readonly string _resolvedStatePath;
    /// <summary>
    /// Backend instance that _entries was filled from; a different instance from the registry
    /// triggers a full reload.
    /// </summary>
    private IRenvolorPlayerStateRowBackend? _loadedBackend;
    /// <summary>
    /// Counts records in _pending plus those held in _retry, and drops only after their batch is
    /// written, so a failed batch still counts as pending.
    /// </summary>
    private int _pendingCount;
    /// <summary>
    /// Enqueue calls refused because the queue was full since the last logged flush.
    /// </summary>
    private int _rejected;
    private readonly object _gate = new();
    /// <summary>
    /// In-memory copy of stored records keyed by Id, so a later write with the same Id replaces the
    /// earlier one.
    /// </summary>
    private readonly Dictionary<string, ActivityLogEntry> _entries = new(StringComparer.Ordinal);
    private readonly ConcurrentQueue<(ActivityLogEntry Entry, int Retention)> _pending = new();
    /// <summary>
    /// Batch being written; it is cleared only after a successful write, so a batch whose write
    /// throws stays here and is written first on the next flush.
    /// </summary>
    private readonly List<(ActivityLogEntry Entry, int Retention)> _retry = new(BatchSize);

    internal ActivityLogStore(string resolvedStatePath)
    {
        _resolvedStatePath = resolvedStatePath;
    }

    /// <summary>Opens a state-file scoped activity log.</summary>
    public static ActivityLogStore Open(string? fileName = null)
    {
        // A null, empty or blank name falls back to the default state file name.
        string requested = string.IsNullOrWhiteSpace(fileName) ? "renvolor-state.json" : fileName.Trim();
        string resolved = RenvolorStateStore.ResolveStateFilePath(requested) ?? Path.GetFullPath("renvolor-state.json");
        // The Lazy wrapper means that if two threads race in GetOrAdd, only the winning value is
        // ever built, so each path maps to exactly one store.
        return Stores.GetOrAdd(resolved,
            static path => new Lazy<ActivityLogStore>(() => new ActivityLogStore(path))).Value;
    }

    public static void ResetForTests()
    {
        // Only empties the map; stores already handed out keep working, but the next Open for the
        // same path builds a new instance.
        Stores.Clear();
    }

    /// <summary>Appends a record immediately under the store lock.</summary>
    public void Append(ActivityLogEntry entry, int retentionDays = 30)
    {
        var normalized = (Normalize(entry), retentionDays);
        lock (_gate)
        {
            // Written as a one-item batch through the same path as queued flushes.
            WriteBatchLocked(new[] { normalized });
        }
    }

    /// <summary>Queues already-completed activity for async persistence. Returns false while the queue is full.</summary>
    public bool Enqueue(ActivityLogEntry entry, int retentionDays)
    {
        ArgumentNullException.ThrowIfNull(entry);
        // The slot is reserved by incrementing first; on overflow the increment is undone and the
        // refusal is counted, so with QueueCapacity 4096 the 4097th waiting record returns false.
        if (Interlocked.Increment(ref _pendingCount) > QueueCapacity) { Interlocked.Decrement(ref _pendingCount); Interlocked.Increment(ref _rejected); return false; }
        _pending.Enqueue((Normalize(entry), retentionDays));
        return true;
    }

    internal static void FlushAllPending(ILogger logger)
    {
        // Flush outside ConcurrentDictionary enumeration so per-store locks cannot pin store-map updates.
        foreach (Lazy<ActivityLogStore> lazy in Stores.Values) if (lazy.IsValueCreated) { try { lazy.Value.FlushPending(logger); } catch (Exception ex) { logger.LogWarning(ex, "Activity log batch could not be stored. Queued records will be retried."); } }
    }

    /// <summary>
    /// Reads and zeroes the refusal count in one step, so each refusal is logged once.
    /// </summary>
    internal int FlushPending(ILogger logger) { int rejected = Interlocked.Exchange(ref _rejected, 0); if (rejected > 0) logger.LogWarning("Activity log queue was full and discarded {Count} gameplay events.", rejected); return FlushPending(); }

    internal int FlushPending()
    {
        // Returns 0 without waiting when nothing is pending or another thread holds the lock, so a
        // flush never blocks behind Append, Query or another flush.
        if (Volatile.Read(ref _pendingCount) == 0 || !Monitor.TryEnter(_gate)) return 0;
        try
        {
            int flushed = 0;
            // Caps one call at QueueCapacity records, 16 batches of 256, so a steady stream of
            // enqueues cannot keep one flush running forever.
            while (flushed < QueueCapacity)
            {
                // New records are dequeued only when no earlier batch is left over, so a batch
                // that failed is written before anything newer.
                if (_retry.Count == 0) while (_retry.Count < BatchSize && _pending.TryDequeue(out var item)) _retry.Add(item);
                if (_retry.Count == 0) break;
                WriteBatchLocked(_retry);
                flushed += _retry.Count;
                Interlocked.Add(ref _pendingCount, -_retry.Count);
                _retry.Clear();
            }

            return flushed;
        }
        finally { Monitor.Exit(_gate); }
    }

    /// <summary>Returns newest records matching the supplied investigation criteria.</summary>
    public IReadOnlyList<ActivityLogEntry> Query(ActivityLogQuery? query = null)
    {
        query ??= new ActivityLogQuery();
        // MaxResults of 0 or less becomes 200 and larger values are clamped to 1..2000, so 5000
        // gives 2000; Unlimited lifts the cap.
        int max = query.Unlimited ? int.MaxValue : Math.Clamp(query.MaxResults <= 0 ? 200 : query.MaxResults, 1, 2000);
        string? account = query.Account?.Trim();
        string? pairAccount = query.PairAccount?.Trim();
        string? character = query.Character?.Trim();
        string? item = query.Item?.Trim();
        lock (_gate)
        {
            // Loading here makes sure _entries reflects the current backend before it is read.
            var backend = EnsureLoadedLocked();
            // Queued records are included so reads see them before they are written.
            IEnumerable<ActivityLogEntry> queued = (
                _retry.Concat(_pending).Select(static entry => entry.Entry))
                .Concat(_entries.Values)
                .DistinctBy(static entry => entry.Id);
            // DistinctBy keeps the first record seen per Id, and _retry and _pending come before
            // _entries, so a queued copy wins over a stored one.
            if (query.Kind is { } kind) queued = queued.Where(e => e.Kind == kind);
            if (query.PvpMode is { } mode) queued = queued.Where(entry => entry.PvpMode == mode);
            if (query.FromUtc is { } utcFrom) { DateTime from = DateTime.SpecifyKind(utcFrom, DateTimeKind.Utc); queued = queued.Where(e => e.TimestampUtc >= from); }
            if (query.ToUtc is { } utcTo) { DateTime to = DateTime.SpecifyKind(utcTo, DateTimeKind.Utc); queued = queued.Where(e => e.TimestampUtc <= to); }
            // With both accounts set, only exact case-insensitive matches of the pair in either
            // direction are kept; with one account, a substring match on either side is enough.
            if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(pairAccount)) queued = queued.Where(e => IsPair(e, account, pairAccount) || IsPair(e, pairAccount, account));
            else if (!string.IsNullOrEmpty(account)) queued = queued.Where(e => e.Account.Contains(account, StringComparison.OrdinalIgnoreCase) || e.PartnerAccount.Contains(account, StringComparison.OrdinalIgnoreCase));
            if (!string.IsNullOrEmpty(character)) queued = queued.Where(e => e.Character.Contains(character, StringComparison.OrdinalIgnoreCase) || e.PartnerCharacter.Contains(character, StringComparison.OrdinalIgnoreCase));
            // The "N" format gives 32 hex digits without hyphens, the form HasSerial compares
            // against each comma-separated serial.
            if (query.ItemSerial is { } serialQuery) { string serial = serialQuery.ToString("N"); queued = queued.Where(entry => HasSerial(entry, serial)); }
            if (!string.IsNullOrEmpty(item)) queued = queued.Where(e => e.ItemSummary.Contains(item, StringComparison.OrdinalIgnoreCase) || e.ItemIds.Contains(item, StringComparison.OrdinalIgnoreCase) || e.ItemSerials.Contains(item, StringComparison.OrdinalIgnoreCase) || e.Details.Contains(item, StringComparison.OrdinalIgnoreCase));

            // Ties on timestamp are broken by Id in descending ordinal order, so results come out
            // in a fixed order.
            return queued.OrderByDescending(e => e.TimestampUtc).ThenByDescending(e => e.Id, StringComparer.Ordinal).Take(max).ToList();
        }
    }

    private static bool IsPair(ActivityLogEntry entry, string actor, string partner)
    { return string.Equals(entry.Account, actor, StringComparison.OrdinalIgnoreCase) && string.Equals(entry.PartnerAccount, partner, StringComparison.OrdinalIgnoreCase); }

    /// <summary>Bounded read for dashboard aggregation – no offset streaming.</summary>
    public IReadOnlyList<ActivityLogEntry> QueryRecent(DateTime fromUtc, int limit)
    {
        // Limits outside 1..101 throw before any backend is consulted.
        ArgumentOutOfRangeException.ThrowIfLessThan(limit, 1);
        ArgumentOutOfRangeException.ThrowIfGreaterThan(limit, 101);
        // Backends without the row-query interface are served by the in-memory Query path instead.
        if (RenvolorPlayerStateRowStoreRegistry.GetBackend(_resolvedStatePath) is not IRenvolorPlayerStateRowQueryBackend query)
            return Query(new ActivityLogQuery { FromUtc = fromUtc, MaxResults = limit });
        var list = new List<ActivityLogEntry>(limit);
        foreach (RenvolorFeatureRow row in query.LoadScopePage(FeatureKey, string.Empty, 0, limit))
        {
            // Paging stops at the first row updated before fromUtc, so rows after it in the page
            // are not examined.
            if (row.UpdatedAtUtc < fromUtc) break;
            try
            {
                // Rows whose JSON cannot be parsed are skipped, so the list can be shorter than
                // limit.
                ActivityLogEntry? entry = JsonSerializer.Deserialize<ActivityLogEntry>(row.PayloadJson, JsonOptions);
                if (entry != null) list.Add(entry);
            }
            catch (JsonException) { }
        }

        return list;
    }

    /// <summary>Indexed item trace; backends without row queries keep the bounded compatibility path.</summary>
    public IReadOnlyList<ActivityLogEntry> QueryItemHistory(Guid serial, DateTime fromUtc, int limit)
    {
        ArgumentOutOfRangeException.ThrowIfLessThan(limit, 1);
        ArgumentOutOfRangeException.ThrowIfGreaterThan(limit, 101);
        // An empty Guid returns no records.
        if (serial == Guid.Empty) return Array.Empty<ActivityLogEntry>();
        // A null page from the backend also falls back to Query.
        if (RenvolorPlayerStateRowStoreRegistry.GetBackend(_resolvedStatePath) is IRenvolorPlayerStateRowQueryBackend query
            && query.LoadActivityItemPage(serial, fromUtc, limit) is { } rows)
            return ParseRows(rows, fromUtc, entry => HasSerial(entry, serial.ToString("N")));
        return Query(new ActivityLogQuery { FromUtc = fromUtc, ItemSerial = serial, MaxResults = limit });
    }

    /// <summary>Indexed PvP kill history by exact mode.</summary>
    public IReadOnlyList<ActivityLogEntry> QueryPvpKills(ActivityPvpMode mode, DateTime fromUtc, int limit)
    {
        ArgumentOutOfRangeException.ThrowIfLessThan(limit, 1);
        ArgumentOutOfRangeException.ThrowIfGreaterThan(limit, 101);
        if (RenvolorPlayerStateRowStoreRegistry.GetBackend(_resolvedStatePath) is IRenvolorPlayerStateRowQueryBackend query
            && query.LoadActivityCombatPage((int)ActivityKind.PvpKill, (int)mode, fromUtc, limit) is { } rows)
            return ParseRows(rows, fromUtc, entry => entry.Kind == ActivityKind.PvpKill && entry.PvpMode == mode);
        return Query(new ActivityLogQuery { FromUtc = fromUtc, Kind = ActivityKind.PvpKill, PvpMode = mode, MaxResults = limit });
    }

    private static bool HasSerial(ActivityLogEntry entry, string serial)
    { return entry.ItemSerials?.Split(',', StringSplitOptions.None).Contains(serial, StringComparer.Ordinal) == true; }

    private static IReadOnlyList<ActivityLogEntry> ParseRows(
        IEnumerable<RenvolorFeatureRow> rows,
        DateTime fromUtc,
        Func<ActivityLogEntry, bool> include)
    {
        var list = new List<ActivityLogEntry>();
        foreach (RenvolorFeatureRow row in rows)
            try
            {
                ActivityLogEntry? entry = JsonSerializer.Deserialize<ActivityLogEntry>(row.PayloadJson, JsonOptions);
                // The timestamp and predicate are checked again on the parsed entries, and rows
                // that fail either are dropped.
                if (entry != null && entry.TimestampUtc >= fromUtc && include(entry)) list.Add(entry);
            }
            catch (JsonException) { }

        return list;
    }

    /// <summary>Removes records older than the supplied UTC cutoff. Callers copy rows to CSV first.</summary>
    public int ArchiveExpired(DateTime cutoffUtc)
    {
        lock (_gate)
        {
            int rows = RenvolorPlayerStateRowStoreRegistry.GetBackend(_resolvedStatePath)
                .ArchiveExpired(cutoffUtc, FeatureKey);
            // Clearing _loadedBackend forces EnsureLoadedLocked to rebuild _entries from the
            // backend, dropping archived records from the cache.
            if (rows > 0) { _loadedBackend = null; EnsureLoadedLocked(); }
            return rows;
        }
    }

    private static ActivityLogEntry Normalize(ActivityLogEntry entry)
    {
        ArgumentNullException.ThrowIfNull(entry);
        // A default timestamp becomes the current time; any other value keeps its ticks and is
        // only marked as UTC, not converted.
        DateTime timestamp = entry.TimestampUtc == default
            ? DateTime.UtcNow : DateTime.SpecifyKind(entry.TimestampUtc, DateTimeKind.Utc);
        string id = string.IsNullOrWhiteSpace(entry.Id)
            ? $"{timestamp:yyyyMMddHHmmssfff}_{Interlocked.Increment(ref _sequence):D8}_{Guid.NewGuid():N}"[..40]
            : entry.Id;
        // A new entry is built so the caller's object is never stored, and null strings become
        // empty so later Contains filters need no null checks.
        return new ActivityLogEntry
        {
            Id = id, TimestampUtc = timestamp, Kind = entry.Kind,
            Account = entry.Account ?? string.Empty, Character = entry.Character ?? string.Empty,
            PartnerAccount = entry.PartnerAccount ?? string.Empty, PartnerCharacter = entry.PartnerCharacter ?? string.Empty,
            ItemSummary = entry.ItemSummary ?? string.Empty, ItemIds = entry.ItemIds ?? string.Empty,
            ItemSerials = entry.ItemSerials ?? string.Empty, BeforeItems = entry.BeforeItems,
            AfterItems = entry.AfterItems, ServerId = entry.ServerId, MapNumber = entry.MapNumber,
            PvpMode = entry.PvpMode, PickupQuantity = entry.PickupQuantity,
            ZenDelta = entry.ZenDelta, Details = entry.Details ?? string.Empty
        };
    }

    private IRenvolorPlayerStateRowBackend EnsureLoadedLocked()
    {
        IRenvolorPlayerStateRowBackend backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_resolvedStatePath);
        // Same backend instance as last load means the cache is current and nothing is reloaded.
        if (ReferenceEquals(_loadedBackend, backend)) return backend;
        _entries.Clear();
        // The schema is ensured before the first LoadAll on a new backend.
        backend.EnsureSchema();
        foreach (RenvolorFeatureRow row in backend.LoadAll(FeatureKey))
            try
            {
                ActivityLogEntry? entry = JsonSerializer.Deserialize<ActivityLogEntry>(row.PayloadJson, JsonOptions);
                if (entry != null) _entries[entry.Id] = entry;
            }
            catch (JsonException) { }
        _loadedBackend = backend;
        return backend;
    }

    private void WriteBatchLocked(IReadOnlyCollection<(ActivityLogEntry Entry, int RetentionDays)> batch)
    {
        RenvolorFeatureRow[] rows = batch.Select(pending =>
        {
            var (entry, retention) = pending;
            // Retention is clamped to 1..3650 days, so 0 gives one day and 30 gives an expiry 30
            // days after the entry's timestamp.
            DateTime expires = entry.TimestampUtc.AddDays(Math.Clamp(retention, 1, 3650));
            return new RenvolorFeatureRow(FeatureKey, entry.Id, JsonSerializer.Serialize(entry, JsonOptions),
                entry.TimestampUtc, expires);
        }).ToArray();
        IRenvolorPlayerStateRowBackend backend = EnsureLoadedLocked();
        backend.UpsertBatch(rows, System.Array.Empty<(string, string)>());
        // The cache is updated only after UpsertBatch returns, so a batch whose write throws never
        // shows up in _entries.
        foreach ((ActivityLogEntry entry, _) in batch) _entries[entry.Id] = entry;
    }

    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

    /// <summary>
    /// On Windows, paths that differ only in case map to the same store.
    /// </summary>
    private static readonly StringComparer PathComparer = OperatingSystem.IsWindows() ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;

    private static readonly ConcurrentDictionary<string, Lazy<ActivityLogStore>> Stores = new(PathComparer);
}
