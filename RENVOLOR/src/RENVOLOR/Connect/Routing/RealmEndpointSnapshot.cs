namespace RENVOLOR.Connect.Routing;

/// <summary>Mirror of the admin panel's <c>RealmEndpointSnapshot</c>: the picture of one realm's public endpoints, as fetched from its admin panel.</summary>
internal sealed record RealmEndpointSnapshot(
    string Realm,
    int? ProcessId,
    DateTime? ProcessStartedUtc,
    int BridgePortOffset,
    string? BridgePortOffsetError,
    IReadOnlyList<RealmEndpointInfo> Endpoints)
{
    /// <summary>
    /// Stamped when the record is built here, not by the panel, so freshness counts from the fetch;
    /// the catalog ignores snapshots older than its two-minute limit.
    /// </summary>
    public DateTime FetchedUtc { get; init; } = DateTime.UtcNow;
}

/// <summary>Mirror of the admin panel's <c>RealmEndpointInfo</c></summary>
internal sealed record RealmEndpointInfo(
    string Role,
    int? ServerId,
    string ClientVariant,
    string PrimaryBindAddress,
    int PrimaryPort,
    string PrimaryState,
    string AdvertisedHost,
    int AdvertisedPort,
    string BridgeBindAddress,
    int? BridgePort,
    string BridgeState,
    string? BridgeError,
    int BridgeAttempts,
    DateTime? BridgeBoundUtc);
