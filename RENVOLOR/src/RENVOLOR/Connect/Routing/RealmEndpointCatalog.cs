using System.Collections.Concurrent;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Connect.Routing;

/// <summary>One realm the connect endpoint asks for its bridge endpoints: the admin panel's address and whether the realm is enabled.</summary>
internal sealed record RealmSource(string Realm, string AdminUrl, bool Enabled, int ConnectServerPort);

/// <summary>
/// Every realm's public endpoints, gathered from its admin panel on each refresh, and the <see cref="IRelayEndpointLookup"/> the relay is built around. The connect endpoint <em>asks</em>
/// each realm's admin panel for the bridge endpoints.
/// </summary>
internal sealed class RealmEndpointCatalog : IRelayEndpointLookup
{
    /// <summary>How long a snapshot stays good without a fresh one.</summary>
    public static readonly TimeSpan MaximumAge = TimeSpan.FromMinutes(2);

    /// <summary>The panel's own shape, and its forgiveness: a number sent as text still reads as the number it is.</summary>
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        NumberHandling = JsonNumberHandling.AllowReadingFromString,
    };

    /// <summary>The panel's snapshot as this reads it, nothing more: which ports the realm's processes use.</summary>
    private sealed class SnapshotBody
    {
        public string? Realm { get; set; }
        public int? ProcessId { get; set; }
        public DateTime? ProcessStartedUtc { get; set; }
        public int BridgePortOffset { get; set; }
        public string? BridgePortOffsetError { get; set; }
        public List<RealmEndpointInfo>? Endpoints { get; set; }
    }

    /// <summary>
    /// Ordinal keys mean realm names match case-sensitively, so a configured name must exactly
    /// equal the name its snapshot is stored under.
    /// </summary>
    private readonly ConcurrentDictionary<string, RealmEndpointSnapshot> _snapshots = new(StringComparer.Ordinal);
    private readonly ConcurrentDictionary<string, string> _errors = new(StringComparer.Ordinal);

    //Supplied by the host: the configured realms and the panel token are read afresh on every poll.
    private readonly Func<IReadOnlyList<RealmSource>> _sources;
    private readonly HttpClient? _http;
    private readonly Func<string?> _token;

    /// <param name="sources">Where the realms are, read afresh on every poll.</param>
    /// <param name="http">The panel client; <c>null</c> just keeps whatever snapshots are already there.</param>
    /// <param name="token">The panel's private-API token, read afresh on every poll alongside the rest.</param>
    public RealmEndpointCatalog(Func<IReadOnlyList<RealmSource>> sources, HttpClient? http, Func<string?> token)
    {
        _sources = sources;
        _http = http;
        _token = token;
    }

    /// <summary>Where the realms are right now.</summary>
    public IReadOnlyList<RealmSource> Sources => _sources();

    /// <summary>
    /// Returns the stored snapshot however old it is; only lookups through Current() apply the age
    /// limit.
    /// </summary>
    public RealmEndpointSnapshot? Get(string realm) => _snapshots.TryGetValue(realm, out var snapshot) ? snapshot : null;

    /// <summary>Whether any realm has a fresh enough picture right now.</summary>
    public bool HasSnapshot => Current().Any();

    public string? ErrorOf(string realm) => _errors.TryGetValue(realm, out var error) ? error : null;

    /// <summary>Stores a realm's snapshot and clears its last error.</summary>
    public void Set(RealmEndpointSnapshot snapshot)
    {
        _snapshots[snapshot.Realm] = snapshot;
        _errors.TryRemove(snapshot.Realm, out _);
    }

    /// <summary>Forgets a realm altogether, snapshot and error both.</summary>
    public void Remove(string realm)
    {
        _snapshots.TryRemove(realm, out _);
        _errors.TryRemove(realm, out _);
    }

    /// <summary>
    /// Only fresh snapshots are searched and the first match wins. If two realms advertise the same
    /// port, dictionary order decides which one answers, and that order is not defined.
    /// </summary>
    public RelayEndpoint? FindAdvertised(int advertisedPort)
    {
        foreach (var snapshot in Current())
        {
            foreach (var endpoint in snapshot.Endpoints)
            {
                if (endpoint.AdvertisedPort == advertisedPort)
                    return new RelayEndpoint(snapshot.Realm, endpoint.Role, endpoint.AdvertisedPort, endpoint.PrimaryPort, endpoint.BridgePort);
            }
        }

        return null;
    }

    /// <summary>Asks every enabled realm's panel for its bridge endpoints, each with its own bounded wait, so a realm that has stopped answering can only ever hold up its own entry. A failed answer is recorded as that realm's error.</summary>
    public async Task RefreshAsync(CancellationToken cancellationToken)
    {
        var http = _http;
        // Without a client nothing is polled or removed, so existing snapshots keep serving until
        // they age out.
        if (http is null)
            return;

        foreach (var source in _sources())
        {
            if (!source.Enabled)
            {
                // A disabled realm is dropped at once, so its ports stop matching now rather than
                // after the age limit.
                Remove(source.Realm);

                continue;
            }

            try
            {
                // The three-second limit covers both the request and the body read below, and host
                // cancellation still flows through.
                using var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                timeout.CancelAfter(TimeSpan.FromSeconds(3));
                using var request = new HttpRequestMessage(HttpMethod.Get, source.AdminUrl.TrimEnd('/') + "/api/internal/endpoints");
                var token = _token();
                if (token is { Length: > 0 })
                    request.Headers.TryAddWithoutValidation("X-RENVOLOR-Host-Token", token);
                using var response = await http.SendAsync(request, timeout.Token).ConfigureAwait(false);
                // A failed poll records an error but keeps the previous snapshot, which keeps
                // answering until it ages out.
                if (!response.IsSuccessStatusCode)
                {
                    _errors[source.Realm] = $"admin panel answered {(int)response.StatusCode}";

                    continue;
                }

                var body = await response.Content.ReadFromJsonAsync<SnapshotBody>(Json, timeout.Token).ConfigureAwait(false);
                if (body is null)
                {
                    _errors[source.Realm] = "empty snapshot";

                    continue;
                }

                // Stored under the configured realm name, not the one the panel reports; a missing
                // endpoint list becomes empty.
                Set(new RealmEndpointSnapshot(source.Realm, body.ProcessId, body.ProcessStartedUtc, body.BridgePortOffset, body.BridgePortOffsetError, body.Endpoints ?? []));
            }
            catch (Exception ex) when (ex is HttpRequestException or OperationCanceledException or JsonException or NotSupportedException)
            {
                // Host cancellation ends the whole pass without marking this realm as failed; only
                // the per-realm timeout counts as an error.
                if (cancellationToken.IsCancellationRequested)
                    return;
                _errors[source.Realm] = ex is OperationCanceledException ? "admin panel didn't answer in 3 s" : ex.Message;
            }
        }
    }

    /// <summary>The snapshots fresh enough to mean anything right now.</summary>
    private IEnumerable<RealmEndpointSnapshot> Current()
    {
        var now = DateTime.UtcNow;

        // The boundary is inclusive: a snapshot fetched exactly two minutes ago still counts, and
        // one a second older does not.
        return _snapshots.Values.Where(snapshot => now - snapshot.FetchedUtc <= MaximumAge);
    }
}
