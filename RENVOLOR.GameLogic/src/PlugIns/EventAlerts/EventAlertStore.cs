/*
 * Keeps Web Push subscriptions, one VAPID key pair and a capped log of sent alerts in a single
 * EventAlertStoreData object. The constructor loads that object once from a state-store section,
 * and SaveLocked rewrites the whole object after each change. Open caches one instance per
 * resolved file path in a static dictionary, so callers using the same path share the same
 * in-memory data. Instance methods that touch the data lock on the state store's SyncRoot when
 * there is one, otherwise on a private gate, and they persist while still holding that lock.
 * ListSubscriptions and ListLogs build new lists so callers can iterate after the lock is
 * released.
 */
using System.Collections.Concurrent;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.EventAlerts;

/// <summary>
/// A single browser Web Push subscription (Notification Only — no account ties).
/// </summary>
public sealed class EventAlertSubscription
{
    /// <summary>Push service endpoint URL (unique per device/browser).</summary>
    public string Endpoint { get; set; } = string.Empty;

    /// <summary>Browser-generated P-256 ECDH public key (raw uncompressed, base64url).</summary>
    public string P256dh { get; set; } = string.Empty;

    /// <summary>Browser-generated per-subscription authentication secret (base64url).</summary>
    public string Auth { get; set; } = string.Empty;

    /// <summary>Event name category subscribed to (or "all"). Case-insensitive.</summary>
    public List<string> Events { get; set; } = new();

    /// <summary>Preferred notification language, "en" or "vi".</summary>
    public string Language { get; set; } = "en";

    /// <summary>
    /// UpsertSubscription sets this to DateTime.UtcNow on every write and ignores the caller's
    /// value.
    /// </summary>
    public DateTime UpdatedAtUtc { get; set; }

    /// <summary>
    /// UpsertSubscription copies this from the caller's object; the store never updates it itself.
    /// </summary>
    public DateTime? LastSentUtc { get; set; }
}

/// <summary>
/// Persisted event alert state (VAPID keys, subscriptions and sent log).
/// </summary>
public sealed class EventAlertStoreData
{
    /// <summary>
    /// Empty until EnsureVapidKeys or RegenerateVapidKeys fills both keys together.
    /// </summary>
    public string VapidPublicKey { get; set; } = string.Empty;
    public string VapidPrivateKey { get; set; } = string.Empty;

    /// <summary>Subscriptions keyed by endpoint URL.</summary>
    public Dictionary<string, EventAlertSubscription> Subscriptions { get; set; } = new(StringComparer.Ordinal);

    /// <summary>
    /// Newest entry first and trimmed to MaxLogs by RecordSent. HasSent scans only this list, so a
    /// key pushed past the newest 100 entries no longer counts as sent.
    /// </summary>
    public List<EventAlertSentLog> Logs { get; set; } = new();
}

/// <summary>One outbound event push dispatch (event start / soon) — for the admin Web Push log.</summary>
public sealed class EventAlertSentLog
{
    /// <summary>
    /// Dedup key that HasSent compares ordinally against later candidates.
    /// </summary>
    public string SentKey { get; set; } = string.Empty;
    public string TitleEn { get; set; } = string.Empty;
    public string TitleVi { get; set; } = string.Empty;
    public DateTime SentAtUtc { get; set; }
    /// <summary>
    /// Per-subscriber outcome counts for one dispatch; a subscriber whose send throws counts as
    /// failed.
    /// </summary>
    public int PushSucceeded { get; set; }
    public int PushFailed { get; set; }
    public bool DiscordPosted { get; set; }
}

/// <summary>
/// Persistent store for Web Push subscriptions and host-generated VAPID keys,
/// backed by the RenvolorStateStore section "eventAlerts".
/// </summary>
public sealed class EventAlertStore
{
    public const string SectionKey = "eventAlerts";
    /// <summary>
    /// Caps distinct endpoints; an existing endpoint can still be updated when the cap is reached.
    /// </summary>
    public const int MaximumSubscriptions = 20_000;

    /// <summary>
    /// The endpoint limit applies to the raw string before URI normalization, and the key limits
    /// apply before Trim.
    /// </summary>
    private const int MaximumEndpointLength = 1_024;
    private const int MaximumKeyLength = 256;
    private const int MaximumEventsPerSubscription = 32;

    /// <summary>
    /// Compact JSON output for the state-store section.
    /// </summary>
    private static readonly System.Text.Json.JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = false
    };

    /// <summary>
    /// Hosts accepted only on an exact, case-insensitive match.
    /// </summary>
    private static readonly string[] PushServiceHosts =
    [
        "fcm.googleapis.com",
        "android.googleapis.com",
        "updates.push.services.mozilla.com",
        "web.push.apple.com"
    ];

    /// <summary>
    /// The leading dot means only subdomains match: "a.push.apple.com" passes, "xpush.apple.com"
    /// does not.
    /// </summary>
    private static readonly string[] PushServiceHostSuffixes =
    [
        ".push.services.mozilla.com",
        ".notify.windows.com",
        ".push.apple.com"
    ];

    private const int MaxLogs = 100;
    /// <summary>
    /// When null, the store works in memory only: Load returns empty data and SaveLocked does
    /// nothing.
    /// </summary>
    private readonly RenvolorStateStore? _stateStore;
    private readonly object _gate = new();
    private readonly EventAlertStoreData _data;

    /// <summary>
    /// Keyed by the resolved state path; the empty string stands for "no file".
    /// </summary>
    private static readonly ConcurrentDictionary<string, EventAlertStore> Shared = new(StringComparer.Ordinal);

    /// <param name="filePath">Optional state-store file path.</param>
    public EventAlertStore(string? filePath = null)
    {
        // This must run before Load, because Load reads _stateStore.
        _stateStore = RenvolorStateStore.Open(filePath, SectionKey);
        _data = Load();
    }

    /// <summary>
    /// Gets (or lazily creates/instantiates and caches) the shared, thread-safe
    /// reference to the persisted store for a specific state-store file.
    /// </summary>
    public static EventAlertStore Open(string? fileName)
    {
        // A blank name maps to the empty key. Otherwise the trimmed name is resolved by the state
        // store, falling back to a full path under the application base directory, so different
        // spellings of one path share an instance.
        string statePath = string.IsNullOrWhiteSpace(fileName)
            ? string.Empty
            : RenvolorStateStore.ResolveStateFilePath(fileName.Trim()) ?? Path.GetFullPath(fileName.Trim(), AppContext.BaseDirectory);

        // GetOrAdd stores only one instance per key. The factory turns the empty key back into a
        // null file path.
        return Shared.GetOrAdd(statePath, static p => new EventAlertStore(p.Length == 0 ? null : p));
    }

    public static bool IsPushService(Uri endpoint)
    {
        ArgumentNullException.ThrowIfNull(endpoint);

        string host = endpoint.IdnHost;
        return endpoint.IsDefaultPort &&
               (PushServiceHosts.Contains(host, StringComparer.OrdinalIgnoreCase) ||
                PushServiceHostSuffixes.Any(suffix => host.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)));
    }

    /// <summary>Ensures VAPID keys exist (generating and persisting them if absent/placeholder).</summary>
    public (string Public, string Private) EnsureVapidKeys(string? configuredPublic = null, string? configuredPrivate = null)
    {
        // Shares the state store's lock when available, so these writes are serialized with other
        // users of that store.
        lock (_stateStore?.SyncRoot ?? _gate)
        {
            // Both configured values must be non-blank; a single one is ignored and the stored or
            // generated pair is used instead.
            if (!string.IsNullOrWhiteSpace(configuredPublic) && !string.IsNullOrWhiteSpace(configuredPrivate))
            {
                // Admin-supplied pair overrides the stored one (used only if it differs).
                if (!string.Equals(_data.VapidPublicKey, configuredPublic) ||
                    !string.Equals(_data.VapidPrivateKey, configuredPrivate))
                {
                    _data.VapidPublicKey = configuredPublic.Trim();
                    _data.VapidPrivateKey = configuredPrivate.Trim();
                    SaveLocked();
                }
                return (_data.VapidPublicKey, _data.VapidPrivateKey);
            }

            // If either stored key is blank, a complete new pair replaces both.
            if (string.IsNullOrWhiteSpace(_data.VapidPublicKey) ||
                string.IsNullOrWhiteSpace(_data.VapidPrivateKey))
            {
                var (pub, priv) = WebPushCrypto.GenerateVapidKeyPair();
                _data.VapidPublicKey = pub;
                _data.VapidPrivateKey = priv;
                SaveLocked();
            }

            return (_data.VapidPublicKey, _data.VapidPrivateKey);
        }
    }

    /// <summary>Regenerates and persists a fresh VAPID keypair.</summary>
    public (string Public, string Private) RegenerateVapidKeys()
    {
        // Replaces both keys unconditionally. A later EnsureVapidKeys call that passes a
        // configured pair will overwrite them again.
        lock (_stateStore?.SyncRoot ?? _gate)
        {
            var (pub, priv) = WebPushCrypto.GenerateVapidKeyPair();
            _data.VapidPublicKey = pub;
            _data.VapidPrivateKey = priv;
            SaveLocked();
            return (pub, priv);
        }
    }

    /// <summary>Upserts a subscription keyed by endpoint URL.</summary>
    /// <returns><see langword="false" /> when the endpoint or browser keys are invalid, or the subscriber cap is full.</returns>
    public bool UpsertSubscription(EventAlertSubscription subscription)
    {
        // Runs outside the lock. Short-circuit order matters: the endpoint is only inspected after
        // TryCreate succeeds.
        if (string.IsNullOrWhiteSpace(subscription.Endpoint) ||
            string.IsNullOrWhiteSpace(subscription.P256dh) ||
            string.IsNullOrWhiteSpace(subscription.Auth) ||
            !Uri.TryCreate(subscription.Endpoint, UriKind.Absolute, out Uri? endpoint) ||
            !string.Equals(endpoint.Scheme, "https", StringComparison.OrdinalIgnoreCase) ||
            !IsPushService(endpoint) ||
            subscription.Endpoint.Length > MaximumEndpointLength ||
            subscription.P256dh.Length > MaximumKeyLength ||
            subscription.Auth.Length > MaximumKeyLength)
        {
            return false;
        }

        lock (_stateStore?.SyncRoot ?? _gate)
        {
            // The cap blocks only new endpoints; re-subscribing an existing endpoint always
            // proceeds.
            if (_data.Subscriptions.Count >= MaximumSubscriptions && !_data.Subscriptions.ContainsKey(endpoint.AbsoluteUri))
            {
                return false;
            }

            // Keyed by AbsoluteUri, so equivalent spellings of one endpoint share an entry. A
            // language other than "vi" becomes "en". Events are trimmed, lowercased, deduplicated
            // and capped at 32: [" Boss ", "boss", ""] becomes ["boss"].
            _data.Subscriptions[endpoint.AbsoluteUri] = new EventAlertSubscription
            {
                Endpoint = endpoint.AbsoluteUri,
                P256dh = subscription.P256dh.Trim(),
                Auth = subscription.Auth.Trim(),
                Language = string.Equals(subscription.Language, "vi", StringComparison.OrdinalIgnoreCase) ? "vi" : "en",
                Events = (subscription.Events ?? new List<string>())
                    .Where(e => !string.IsNullOrWhiteSpace(e))
                    .Select(e => e.Trim().ToLowerInvariant())
                    .Distinct(StringComparer.Ordinal)
                    .Take(MaximumEventsPerSubscription)
                    .ToList(),
                UpdatedAtUtc = DateTime.UtcNow,
                LastSentUtc = subscription.LastSentUtc
            };

            SaveLocked();
            return true;
        }
    }

    /// <summary>Removes a subscription by endpoint URL (e.g. user toggled off).</summary>
    public bool RemoveSubscription(string? endpoint)
    {
        // Blank input removes nothing.
        if (string.IsNullOrWhiteSpace(endpoint))
        {
            return false;
        }

        lock (_stateStore?.SyncRoot ?? _gate)
        {
            // Matches the trimmed string against stored keys, which are AbsoluteUri forms, so
            // callers should pass an Endpoint value read back from the store.
            bool removed = _data.Subscriptions.Remove(endpoint.Trim());
            if (removed)
            {
                SaveLocked();
            }
            return removed;
        }
    }

    /// <summary>
    /// Returns new subscription objects with their own Events lists, so callers can edit them or
    /// remove subscriptions while looping without touching the stored data.
    /// </summary>
    public IReadOnlyList<EventAlertSubscription> ListSubscriptions()
    {
        lock (_stateStore?.SyncRoot ?? _gate)
        {
            return _data.Subscriptions.Values
                .Select(s => new EventAlertSubscription
                {
                    Endpoint = s.Endpoint,
                    P256dh = s.P256dh,
                    Auth = s.Auth,
                    Language = s.Language,
                    Events = s.Events.ToList(),
                    UpdatedAtUtc = s.UpdatedAtUtc,
                    LastSentUtc = s.LastSentUtc
                })
                .ToList();
        }
    }

    /// <summary>
    /// Linear search over at most MaxLogs entries.
    /// </summary>
    public bool HasSent(string sentKey)
    {
        lock (_stateStore?.SyncRoot ?? _gate)
        {
            return _data.Logs.Any(l => string.Equals(l.SentKey, sentKey, StringComparison.Ordinal));
        }
    }

    /// <summary>
    /// Inserts at the front, then cuts the tail. With 101 entries, one entry is removed at index
    /// 100.
    /// </summary>
    public void RecordSent(EventAlertSentLog entry)
    {
        lock (_stateStore?.SyncRoot ?? _gate)
        {
            _data.Logs.Insert(0, entry);
            if (_data.Logs.Count > MaxLogs)
            {
                _data.Logs.RemoveRange(MaxLogs, _data.Logs.Count - MaxLogs);
            }

            SaveLocked();
        }
    }

    /// <summary>
    /// Copies the list, not the entries; the returned objects are the stored ones.
    /// </summary>
    public IReadOnlyList<EventAlertSentLog> ListLogs()
    {
        lock (_stateStore?.SyncRoot ?? _gate)
        {
            return [.. _data.Logs];
        }
    }

    /// <summary>
    /// A missing section yields fresh data. Null collections in the stored JSON are replaced so
    /// later code can use them without null checks.
    /// </summary>
    private EventAlertStoreData Load()
    {
        if (_stateStore is null)
        {
            return new EventAlertStoreData();
        }

        EventAlertStoreData data = _stateStore.ReadSection<EventAlertStoreData>(SectionKey, JsonOptions) ?? new EventAlertStoreData();
        data.Subscriptions ??= new Dictionary<string, EventAlertSubscription>(StringComparer.Ordinal);
        data.Logs ??= new List<EventAlertSentLog>();
        return data;
    }

    /// <summary>
    /// The name signals that callers must already hold the lock; it writes the entire data object.
    /// </summary>
    private void SaveLocked() => _stateStore?.WriteSection(SectionKey, _data, JsonOptions);
}
