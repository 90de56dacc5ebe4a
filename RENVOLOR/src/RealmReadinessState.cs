/*
 * Immutable records describing a realm's readiness: an aggregate state with timestamps and process
 * details, plus a list of per-endpoint check results carrying role, address, step, outcome and
 * elapsed milliseconds.
 */
using RENVOLOR.Connect.Routing;

internal sealed record EndpointCheck(
    string Role,
    int? ServerId,
    string Host,
    int Port,
    int? BridgePort,
    string Step,
    bool Ok,
    string? Error,
    long Milliseconds);

internal sealed record RealmReadinessState(
    string Realm,
    string State,
    bool Enabled,
    bool WebReady,
    bool? DesktopReady,
    int ConnectServerPort,
    DateTime? CheckedUtc,
    DateTime? ReadySinceUtc,
    string? Reason,
    IReadOnlyList<EndpointCheck> Checks,
    IReadOnlyList<RealmEndpointInfo> Endpoints,
    int? ProcessId,
    DateTime? ProcessStartedUtc,
    int? ServerBridgePortOffset,
    string? ServerBridgePortOffsetError);
