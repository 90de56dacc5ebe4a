/*
 * Describes a VIP removal for one account and operation, attributed to an administrative grant and
 * listing grant ids; the receipt tags an intent with a kind.
 */
namespace RENVOLOR.GameLogic.PlugIns.Vip;

public sealed record VipRemovalIntent(
    Guid AccountId,
    Guid OperationId,
    string LoginName,
    VipAdministrativeGrant Attribution,
    DateTime RequestedAtUtc,
    List<Guid> GrantIds)
{
    public Guid AccountId { get; init; } = AccountId;
    public Guid OperationId { get; init; } = OperationId;
    public string LoginName { get; init; } = LoginName;
    public VipAdministrativeGrant Attribution { get; init; } = Attribution;
    public DateTime RequestedAtUtc { get; init; } = RequestedAtUtc;
    /// <summary>
    /// Record equality compares this list by reference, and a with-copy shares the same list.
    /// </summary>
    public List<Guid> GrantIds { get; init; } = GrantIds;
}

public sealed record VipRemovalReceipt(string Kind, VipRemovalIntent Intent)
{
    public string Kind { get; init; } = Kind;
    public VipRemovalIntent Intent { get; init; } = Intent;
}
