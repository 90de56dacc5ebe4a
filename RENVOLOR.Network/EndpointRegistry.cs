using System.Collections.Concurrent;
using System.Diagnostics;

namespace RENVOLOR.Network;

/// <summary>
/// The state of a listening endpoint.
/// </summary>
public enum EndpointState
{
    NotStarted,
    Listening,
    Failed,
    Stopped,
}

/// <summary>
/// One listening endpoint of this process: its primary port, the address clients are told, and the bridge
/// port that takes relayed connections (the primary port plus <see cref="ProxyHeader.BridgePortOffset"/>).
/// </summary>
public sealed record EndpointInfo(
    string Role,
    int? ServerId,
    string ClientVariant,
    string PrimaryBindAddress,
    int PrimaryPort,
    EndpointState PrimaryState,
    string AdvertisedHost,
    int AdvertisedPort,
    string BridgeBindAddress,
    int? BridgePort,
    EndpointState BridgeState,
    string? BridgeError = null,
    int BridgeAttempts = 0,
    DateTime? BridgeBoundUtc = null);

/// <summary>
/// The endpoints this process listens on, kept by the listeners as they start and stop, and read by the
/// admin panel's internal endpoint list.
/// </summary>
public static class EndpointRegistry
{
    private static readonly ConcurrentDictionary<(string Role, int? ServerId, int PrimaryPort), EndpointInfo> Endpoints = new();

    /// <summary>
    /// When this process started.
    /// </summary>
    public static DateTime ProcessStartedUtc { get; } = Process.GetCurrentProcess().StartTime.ToUniversalTime();

    /// <summary>
    /// Adds the endpoint or replaces the one with the same role, server id and primary port.
    /// </summary>
    public static void Set(EndpointInfo endpoint) => Endpoints[(endpoint.Role, endpoint.ServerId, endpoint.PrimaryPort)] = endpoint;

    public static void Remove(EndpointInfo endpoint) => Endpoints.TryRemove((endpoint.Role, endpoint.ServerId, endpoint.PrimaryPort), out _);

    /// <summary>
    /// The endpoints now, ordered by role, server id and port.
    /// </summary>
    public static IReadOnlyList<EndpointInfo> Snapshot()
        => Endpoints.Values.OrderBy(e => e.Role, StringComparer.Ordinal).ThenBy(e => e.ServerId).ThenBy(e => e.PrimaryPort).ToList();
}
