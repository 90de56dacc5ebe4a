/*
 * Keeps the latest UTC activity time per account as rows under one feature name in a player-state
 * row backend. All instances built over the same backend object share one in-memory cache and
 * lock. Observe loads that cache lazily, skips times that are not newer, and writes a row before
 * updating memory. Read always reloads from the backend and returns a copy.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

/// <summary>Latest gift-box entry observed for non-bot accounts in the shared player-state database.</summary>
public sealed class GiftBoxActivity
{
    public const string Feature = "giftBox.activity";
    /// <summary>
    /// Holds one Cache per backend object, held weakly, so each short-lived GiftBoxActivity over
    /// the same backend shares the lock and the loaded values, and the cache can be collected with
    /// its backend.
    /// </summary>
    private static readonly ConditionalWeakTable<IRenvolorPlayerStateRowBackend, Cache> Caches = new();
    private readonly Cache _cache;
    private readonly IRenvolorPlayerStateRowBackend _backend;
    public GiftBoxActivity(IRenvolorPlayerStateRowBackend backend)
    {
        _backend = backend;
        _cache = Caches.GetValue(backend, static _ => new Cache());
    }

    /// <summary>Records a never-regressing UTC activity time for one account.</summary>
    public void Observe(Guid accountId, DateTime atUtc)
    {
        if (accountId == Guid.Empty || atUtc.Kind != DateTimeKind.Utc)
            throw new ArgumentException("The gift box activity observation is invalid.");
        lock (_cache.Gate)
        {
            if (!_cache.Loaded) Load();
            // A time older than or equal to the stored one returns without writing, so the stored
            // value never moves back; with 10:05 stored, observing 10:00 does nothing.
            if (_cache.Values.TryGetValue(accountId, out var existing) && existing >= atUtc) return;
            // If the upsert throws, Loaded is cleared so the next Observe or Read reloads from the
            // backend instead of trusting memory, and the exception is rethrown to the caller.
            try
            {
                _backend.UpsertBatch([new RenvolorFeatureRow(
                    Feature, accountId.ToString("N"),
                    JsonSerializer.Serialize(atUtc), atUtc, null)], []);
                // The cache is updated only after the backend write returned without an exception.
                _cache.Values[accountId] = atUtc;
            }
            catch { _cache.Loaded = false; throw; }
        }
    }

    /// <summary>Returns a snapshot loaded from the database.</summary>
    public IReadOnlyDictionary<Guid, DateTime> Read()
    {
        // Reloads on every call, then copies, so callers get a snapshot that later observations do
        // not change.
        lock (_cache.Gate) { Load(); return new Dictionary<Guid, DateTime>(_cache.Values); }
    }

    private void Load()
    {
        var values = new Dictionary<Guid, DateTime>();
        foreach (var row in _backend.LoadAll(Feature))
        {
            // One malformed row aborts the whole load with InvalidDataException; the cache keeps
            // its previous values and Loaded flag because they are only replaced at the end.
            if (!Guid.TryParseExact(row.ScopeId, "N", out var accountId) || accountId == Guid.Empty)
                throw new InvalidDataException("A gift box activity account identifier is invalid.");
            DateTime at;
            try { at = JsonSerializer.Deserialize<DateTime>(row.PayloadJson); }
            catch (JsonException ex) { throw new InvalidDataException("A gift box activity observation is unreadable.", ex); }
            if (at.Kind != DateTimeKind.Utc)
                throw new InvalidDataException("A gift box activity observation is not UTC.");
            // Add throws if two rows carry the same account id.
            values.Add(accountId, at);
        }
        _cache.Values = values; _cache.Loaded = true;
    }
    private sealed class Cache { public object Gate { get; } = new(); public bool Loaded; public Dictionary<Guid, DateTime> Values = new(); }
}
