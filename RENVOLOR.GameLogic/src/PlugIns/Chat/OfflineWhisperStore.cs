/*
 * Holds per-receiver whisper queues in memory behind one lock and persists them through a row
 * backend, migrating a legacy JSON section when loading. Add first drops expired whispers for all
 * receivers, then refuses once the receiver already holds MaximumPerReceiver. Take removes the
 * receiver's queue and returns its unexpired whispers, oldest first. Each stored or taken change
 * is saved; without a state store, the queues live only in memory.
 */
using System.Text.Json;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Chat;

/// <summary>
/// Durable, bounded queue for whispers sent to an offline character.
/// Expired or overflowing whispers are never stored or invented later.
/// </summary>
public sealed class OfflineWhisperStore
{
    private const string FeatureQueue = "offlineWhispers.queue";
    private const string SectionKey = "offlineWhispers";
    private readonly RenvolorStateStore? _stateStore;
    private readonly IRenvolorPlayerStateRowBackend? _rowBackend;
    private readonly object _lock = new();
    /// <summary>
    /// Receiver names are matched case-insensitively, so "Bob" and "bob" share one queue.
    /// </summary>
    private readonly Dictionary<string, List<OfflineWhisper>> _whispers = new(StringComparer.OrdinalIgnoreCase);
    private readonly RenvolorFeatureRowSync<List<OfflineWhisper>> _sync = new();

    public int MaximumPerReceiver { get; set; } = 20;
    public TimeSpan MaximumAge { get; set; } = TimeSpan.FromDays(7);

    public OfflineWhisperStore(string? filePath = null)
    {
        _stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        _rowBackend = RenvolorPlayerStateRowStoreRegistry.GetBackend(_stateStore?.FilePath);
        Load();
    }

    public string? FilePath => _stateStore?.FilePath;

    public int Count(string receiver, DateTime nowUtc)
    {
        lock (_lock)
        {
            // Count filters out expired whispers without removing them, and saves nothing.
            return _whispers.TryGetValue(receiver, out var queue)
                ? queue.Count(w => !IsExpired(w, nowUtc))
                : 0;
        }
    }

    public OfflineWhisperStoreResult Add(string sender, string receiver, string text, DateTime nowUtc)
    {
        lock (_lock)
        {
            RemoveExpired(nowUtc);
            if (!_whispers.TryGetValue(receiver, out var queue))
            {
                queue = [];
                _whispers[receiver] = queue;
            }

            // The full check runs after the purge, so expired entries free up slots. ReceiverFull
            // returns without saving.
            if (queue.Count >= MaximumPerReceiver)
            {
                return OfflineWhisperStoreResult.ReceiverFull;
            }

            queue.Add(new OfflineWhisper(sender, receiver, text, nowUtc));
            Save();
            return OfflineWhisperStoreResult.Stored;
        }
    }

    public IReadOnlyList<OfflineWhisper> Take(string receiver, DateTime nowUtc)
    {
        lock (_lock)
        {
            // An unknown receiver returns an empty list without saving.
            if (!_whispers.Remove(receiver, out var queue))
            {
                return [];
            }

            RemoveExpired(nowUtc);
            Save();
            return queue.Where(w => !IsExpired(w, nowUtc)).OrderBy(w => w.SentUtc).ToList();
        }
    }

    private bool IsExpired(OfflineWhisper whisper, DateTime nowUtc)
    {
        // The comparison is strict, so a whisper exactly MaximumAge old is still delivered; with 7
        // days, 7 days plus one tick is expired.
        return nowUtc - whisper.SentUtc > MaximumAge;
    }

    private void RemoveExpired(DateTime nowUtc)
    {
        // Iterating over a copy lets emptied receivers be removed from the dictionary inside the
        // loop.
        foreach (var (receiver, queue) in _whispers.ToList())
        {
            queue.RemoveAll(w => IsExpired(w, nowUtc));
            if (queue.Count == 0)
            {
                _whispers.Remove(receiver);
            }
        }
    }

    private void Load()
    {
        if (_stateStore is null)
        {
            return;
        }

        // Legacy section entries are grouped by receiver without an age check; expired ones are
        // filtered later by Count, Take and RemoveExpired.
        foreach (var whisper in _stateStore.ReadSection<List<OfflineWhisper>>(SectionKey, JsonOptions) ?? [])
        {
            if (!_whispers.TryGetValue(whisper.Receiver, out var queue))
            {
                queue = [];
                _whispers[whisper.Receiver] = queue;
            }

            queue.Add(whisper);
        }

        // The expiry passed for each list is its newest SentUtc plus MaximumAge, so a newest
        // whisper sent 2 days ago gives 5 more days. When LoadOrMigrate reports true, the legacy
        // section is removed.
        if (_sync.LoadOrMigrate(
            _rowBackend,
            FeatureQueue,
            _whispers,
            JsonOptions,
            (_, list) => list.Count > 0 ? list.Max(w => w.SentUtc) + MaximumAge : null))
        {
            _stateStore.RemoveSection(SectionKey);
        }
    }

    private void Save()
    {
        if (_stateStore is null)
        {
            return;
        }

        _sync.SaveChanges(
            _rowBackend,
            FeatureQueue,
            _whispers,
            JsonOptions,
            (_, list) => list.Count > 0 ? list.Max(w => w.SentUtc) + MaximumAge : null);
    }

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = false
    };
}
