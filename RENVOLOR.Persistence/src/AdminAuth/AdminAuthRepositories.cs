
/*
 * Declares the contracts for admin audit records, API key storage and role-based admin access,
 * along with the enums that these contracts use for results and permission levels. An audit entry
 * is added, then completed later by its Guid with an outcome string and a result JSON string.
 * Reads are paged by offset and limit. The RBAC queries return permission maps keyed by string.
 * Most RBAC changes take the actor's identity, an admin flag and the actor's own permission map.
 */
namespace RENVOLOR.Persistence.AdminAuth;

/// <summary>
/// Admin audit repository for <see cref="AdminAuditEntry" /> entries.
/// </summary>
public interface IAdminAuditRepository
{
    ValueTask AddAsync(AdminAuditEntry entry, CancellationToken cancellationToken = default);
    /// <summary>
    /// The outcome and the result JSON are plain strings that are stored against the entry with
    /// this Guid.
    /// </summary>
    ValueTask CompleteAsync(Guid id, string outcome, string resultJson, CancellationToken cancellationToken = default);
    ValueTask<AdminAuditEntry?> GetAsync(Guid id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns one page together with the overall count. For example, an offset of 20 and a limit
    /// of 10 with a Total of 45 gives the entries from 21 to 30 of 45.
    /// </summary>
    ValueTask<(IReadOnlyList<AdminAuditEntry> Items, int Total)> ReadAsync(int offset, int limit, CancellationToken cancellationToken = default);
}

/// <summary>
/// Each value is set explicitly. None is 5 and not 0, so default(AdminRole) is Viewer.
/// </summary>
public enum AdminRole
{
    Viewer = 0,
    Operator = 1,
    Administrator = 2,
    Reader = 3,
    AdminRead = 4,
    None = 5
}

/// <summary>
/// Values ascend None, View, Change, so numeric comparison orders the levels. Read is another
/// name of View; Write, Create, Operate and Execute are other names of Change.
/// </summary>
public enum AdminPermissionLevel
{
    None = 0,
    View = 1,
    Change = 2,
    Read = View,
    Write = Change,
    Create = Change,
    Operate = Change,
    Execute = Change
}

/// <summary>
/// LastAdministrator and CannotDeleteSelf are refusals, separate from NotFound. Succeeded is 0 and
/// is therefore the default value.
/// </summary>
public enum AdminUserMutationResult
{
    Succeeded = 0,
    NotFound = 1,
    LastAdministrator = 2,
    CannotDeleteSelf = 3
}

public interface IApiKeyRepository
{
    ValueTask<bool> EnsureStorageAsync(CancellationToken cancellationToken = default);
    ValueTask<IList<ApiKey>> GetAllAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// The lookup takes a hash string for the key, not the key itself.
    /// </summary>
    ValueTask<ApiKey?> GetEnabledByHashAsync(string keyHash, CancellationToken cancellationToken = default);
    ValueTask AddAsync(ApiKey apiKey, CancellationToken cancellationToken = default);
    ValueTask UpdateAsync(ApiKey apiKey, CancellationToken cancellationToken = default);
    ValueTask DeleteAsync(ApiKey apiKey, CancellationToken cancellationToken = default);
}

/// <summary>
/// Success is another name for Succeeded, since both are 0. They compare equal, and ToString may
/// print either name.
/// </summary>
public enum RbacMutationStatus
{
    Succeeded = 0,
    NotFound = 1,
    Forbidden = 2,
    Conflict = 3,
    ValidationError = 4,
    Success = Succeeded
}

public interface IAdminRbacService
{
    ValueTask<IReadOnlyList<AdminRbacRoleSummary>> GetRolesAsync(CancellationToken cancellationToken = default);
    ValueTask<IReadOnlyList<AdminUserRole>> GetUserRolesAsync(CancellationToken cancellationToken = default);
    ValueTask<IReadOnlyList<AdminKeyRole>> GetKeyRolesAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// The map's values are AdminPermissionLevel, which ascends numerically. A required level can
    /// therefore be checked with &gt;=. For example, a Change grant of 2 meets a View requirement
    /// of 1.
    /// </summary>
    ValueTask<IReadOnlyDictionary<string, AdminPermissionLevel>> GetUserPermissionsAsync(Guid userId, string? fallbackCsvRoles = null, CancellationToken cancellationToken = default);
    ValueTask<IReadOnlyDictionary<string, AdminPermissionLevel>> GetKeyPermissionsAsync(Guid keyId, string? fallbackCsvRoles = null, CancellationToken cancellationToken = default);
    ValueTask<EffectiveRbacState> GetUserEffectiveStateAsync(Guid userId, string? fallbackCsvRoles = null, CancellationToken cancellationToken = default);
    ValueTask<EffectiveRbacState> GetKeyEffectiveStateAsync(Guid keyId, string? fallbackCsvRoles = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Grants arrive together with the actor's admin flag and the actor's permission map, so both
    /// are available to the implementation when it decides on the change.
    /// </summary>
    ValueTask<RbacMutationResult> CreateRoleAsync(string name, string description, IReadOnlyDictionary<string, AdminPermissionLevel> grants, string actorId, string actorName, bool actorIsAdmin, IReadOnlyDictionary<string, AdminPermissionLevel> actorPermissions, CancellationToken cancellationToken = default);
    ValueTask<RbacMutationResult> UpdateRoleGrantsAsync(Guid roleId, IReadOnlyDictionary<string, AdminPermissionLevel> grants, string actorId, string actorName, bool actorIsAdmin, IReadOnlyDictionary<string, AdminPermissionLevel> actorPermissions, CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike creating or updating a role, deletion takes only the actor's id and name, with no
    /// admin flag or permission map.
    /// </summary>
    ValueTask<RbacMutationResult> DeleteRoleAsync(Guid roleId, string actorId, string actorName, CancellationToken cancellationToken = default);
    /// <summary>
    /// adminChangeAuthorized defaults to true and exists only on user assignment.
    /// AssignKeyRolesAsync has no such parameter.
    /// </summary>
    ValueTask<RbacMutationResult> AssignUserRolesAsync(Guid targetUserId, IReadOnlyList<Guid> roleIds, string actorId, string actorName, bool actorIsAdmin, IReadOnlyDictionary<string, AdminPermissionLevel> actorPermissions, bool adminChangeAuthorized = true, CancellationToken cancellationToken = default);
    ValueTask<RbacMutationResult> AssignKeyRolesAsync(Guid keyId, IReadOnlyList<Guid> roleIds, string actorId, string actorName, bool actorIsAdmin, IReadOnlyDictionary<string, AdminPermissionLevel> actorPermissions, CancellationToken cancellationToken = default);
}
