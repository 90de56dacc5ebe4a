/*
 * Immutable description of one asset operation for an account, carrying its jewel bank deltas.
 */
namespace RENVOLOR.Persistence;

/// <summary>
/// Optional members default to null or zero when the caller omits them.
/// </summary>
public sealed record AssetOperationRequest(
    Guid OperationId,
    Guid AccountId,
    string Kind,
    string PayloadHash,
    string Source,
    string Detail,
    IReadOnlyList<JewelBankDelta> JewelDeltas,
    string? PendingKey = null,
    int PendingCount = 0,
    Guid? DeliveredOperationId = null,
    int DeliveredCount = 0,
    FeatureStateWrite? FeatureState = null);
