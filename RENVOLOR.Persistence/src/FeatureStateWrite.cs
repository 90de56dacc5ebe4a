/*
 * Immutable record of one feature's JSON state payload for a scope, with optional expiry.
 */
namespace RENVOLOR.Persistence;

public sealed record FeatureStateWrite(
    string Feature,
    string ScopeId,
    string PayloadJson,
    DateTime UpdatedAtUtc,
    string? StateFileKey = null,
    DateTime? ExpiresAtUtc = null);
