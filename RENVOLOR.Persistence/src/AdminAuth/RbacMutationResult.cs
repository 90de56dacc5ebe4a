namespace RENVOLOR.Persistence.AdminAuth;

/// <summary>Status of an RBAC role definition mutation.</summary>
public sealed record RbacMutationResult(
    RbacMutationStatus Status,
    string? Error = null,
    Guid? RoleId = null);

/// <summary>Role definition, its grants, and current assignment count.</summary>
public sealed record AdminRbacRoleSummary(
    AdminRbacRole Role,
    IReadOnlyDictionary<string, AdminPermissionLevel> Grants,
    int MemberCount);

/// <summary>Authorization state used by one request.</summary>
public sealed record EffectiveRbacState(
    IReadOnlyList<string> Roles,
    IReadOnlyDictionary<string, AdminPermissionLevel> Permissions);
