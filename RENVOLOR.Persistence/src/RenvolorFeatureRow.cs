/*
 * Immutable record for one stored feature row, identified by feature and scope id, with a JSON
 * payload, an update time and an optional expiry that defaults to null.
 */
using System;

namespace RENVOLOR.Persistence;

public sealed record RenvolorFeatureRow
{
    public RenvolorFeatureRow(string Feature, string ScopeId, string PayloadJson, DateTime UpdatedAtUtc, DateTime? ExpiresAtUtc = default)
    {
        this.Feature = Feature;
        this.ScopeId = ScopeId;
        this.PayloadJson = PayloadJson;
        this.UpdatedAtUtc = UpdatedAtUtc;
        this.ExpiresAtUtc = ExpiresAtUtc;
    }
    public string Feature { get; init; }
    public string ScopeId { get; init; }
    public string PayloadJson { get; init; }
    public DateTime UpdatedAtUtc { get; init; }
    public DateTime? ExpiresAtUtc { get; init; }
}
