/*
 * Reads and changes role-based access data for an admin panel, creating a fresh EF Core context
 * from a factory for each call. The read paths load roles, grants and user or key role links. For
 * one user or key, they turn its linked role ids into expanded role names plus a map from each
 * permission to the highest level granted, using a comma-separated role list when no links exist.
 * Each mutation checks the actor first, then opens a transaction through the context, rewrites
 * rows, queues an audit entry in the same context, saves once and commits. Assignments keep the
 * comma-separated Roles column on users and keys in step with the link rows.
 */
using RENVOLOR.Persistence.AdminAuth;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Npgsql;
using System.Text.Json;

namespace RENVOLOR.Persistence.EntityFramework.AdminAuth;

/// <summary>
/// Holds no state but the context factory, and every public method creates and disposes its own
/// context, so no tracked entities carry over between calls.
/// </summary>
public sealed class AdminRbacService : IAdminRbacService
{
    private readonly Func<AdminPanelContext> _contextFactory;

    /// <summary>
    /// Builds each context with the AdminPanelContext parameterless constructor.
    /// </summary>
    public AdminRbacService() : this(() => new AdminPanelContext())
    {
    }

    /// <summary>
    /// The factory is invoked once per public method and the result is disposed with await using,
    /// so it must hand out a new context on every call.
    /// </summary>
    public AdminRbacService(Func<AdminPanelContext> contextFactory)
    {
        _contextFactory = contextFactory;
    }

    /// <summary>
    /// Runs three queries (all roles, all grants, all user-role links) and joins them in memory.
    /// Descending on IsBuiltIn puts built-in roles before custom ones, and each group is then
    /// sorted by name.
    /// </summary>
    public async ValueTask<IReadOnlyList<AdminRbacRoleSummary>> GetRolesAsync(CancellationToken cancellationToken = default)
    {
        await using var ctx = _contextFactory();
        var roles = await ctx.Roles.AsNoTracking()
            .OrderByDescending(r => r.IsBuiltIn)
            .ThenBy(r => r.Name)
            .ToListAsync(cancellationToken).ConfigureAwait(false);
        var grants = await ctx.RoleGrants.AsNoTracking().ToListAsync(cancellationToken).ConfigureAwait(false);
        var userRoles = await ctx.UserRoles.AsNoTracking().ToListAsync(cancellationToken).ConfigureAwait(false);

        // Each summary pairs the role with a permission-to-level map and the number of link rows
        // naming it. A role with no grants gets an empty map, and three links give a count of 3.
        // ToDictionary throws if one role had two grants with the same permission id.
        return roles.Select(role => new AdminRbacRoleSummary(
            role,
            grants.Where(g => g.RoleId == role.Id)
                .ToDictionary(g => g.PermissionId, g => g.Level, StringComparer.Ordinal),
            userRoles.Count(ur => ur.RoleId == role.Id))).ToList();
    }

    /// <summary>
    /// Returns every user-role link row untracked, with no filtering.
    /// </summary>
    public async ValueTask<IReadOnlyList<AdminUserRole>> GetUserRolesAsync(CancellationToken cancellationToken = default)
    {
        await using var ctx = _contextFactory();
        return await ctx.UserRoles.AsNoTracking().ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns every key-role link row untracked, with no filtering.
    /// </summary>
    public async ValueTask<IReadOnlyList<AdminKeyRole>> GetKeyRolesAsync(CancellationToken cancellationToken = default)
    {
        await using var ctx = _contextFactory();
        return await ctx.KeyRoles.AsNoTracking().ToListAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Same resolution as GetUserEffectiveStateAsync, returning only the permission map and
    /// dropping the role names.
    /// </summary>
    public async ValueTask<IReadOnlyDictionary<string, AdminPermissionLevel>> GetUserPermissionsAsync(
        Guid userId,
        string? fallbackCsvRoles = null,
        CancellationToken cancellationToken = default)
    {
        var state = await GetUserEffectiveStateAsync(userId, fallbackCsvRoles, cancellationToken).ConfigureAwait(false);
        return state.Permissions;
    }

    /// <summary>
    /// Same resolution as GetKeyEffectiveStateAsync, returning only the permission map.
    /// </summary>
    public async ValueTask<IReadOnlyDictionary<string, AdminPermissionLevel>> GetKeyPermissionsAsync(
        Guid keyId,
        string? fallbackCsvRoles = null,
        CancellationToken cancellationToken = default)
    {
        var state = await GetKeyEffectiveStateAsync(keyId, fallbackCsvRoles, cancellationToken).ConfigureAwait(false);
        return state.Permissions;
    }

    public async ValueTask<EffectiveRbacState> GetUserEffectiveStateAsync(
        Guid userId,
        string? fallbackCsvRoles = null,
        CancellationToken cancellationToken = default)
    {
        await using var ctx = _contextFactory();
        // Collects the role ids linked to the user. The same context is passed on so the
        // resolution queries reuse it before disposal.
        var roleIds = await ctx.UserRoles.AsNoTracking()
            .Where(ur => ur.UserId == userId)
            .Select(ur => ur.RoleId)
            .ToListAsync(cancellationToken).ConfigureAwait(false);
        return await ResolveEffectiveStateAsync(ctx, roleIds, fallbackCsvRoles, cancellationToken).ConfigureAwait(false);
    }

    public async ValueTask<EffectiveRbacState> GetKeyEffectiveStateAsync(
        Guid keyId,
        string? fallbackCsvRoles = null,
        CancellationToken cancellationToken = default)
    {
        await using var ctx = _contextFactory();
        // Collects the role ids linked to the API key. The same context is then reused to resolve
        // them.
        var roleIds = await ctx.KeyRoles.AsNoTracking()
            .Where(kr => kr.KeyId == keyId)
            .Select(kr => kr.RoleId)
            .ToListAsync(cancellationToken).ConfigureAwait(false);
        return await ResolveEffectiveStateAsync(ctx, roleIds, fallbackCsvRoles, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Shared by the user and key paths. Link rows, when there are any, fully decide the result and
    /// the CSV fallback is ignored; only an empty id list consults the CSV.
    /// </summary>
    private static async ValueTask<EffectiveRbacState> ResolveEffectiveStateAsync(
        AdminPanelContext ctx,
        IReadOnlyList<Guid> roleIds,
        string? fallbackCsvRoles,
        CancellationToken cancellationToken)
    {
        if (roleIds.Count == 0)
        {
            // With no links and no usable CSV, the result is an empty role list and an empty
            // ordinal-keyed permission map.
            if (string.IsNullOrWhiteSpace(fallbackCsvRoles))
                return new EffectiveRbacState(Array.Empty<string>(), new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal));

            // Example: "Admin, ,ops" splits to "Admin" and "ops" after trimming and dropping
            // empties. Each name is expanded by AdminRoles.GetEffectiveRoles, and repeats are
            // removed case-insensitively, keeping the first spelling.
            var fallbackRoles = fallbackCsvRoles
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .SelectMany(AdminRoles.GetEffectiveRoles)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            // Permissions here come from the raw CSV via the registry, not from the expanded names
            // computed above.
            return new EffectiveRbacState(fallbackRoles, AdminPermissionRegistry.FromCsvRoles(fallbackCsvRoles));
        }

        // Role ids that match no role row contribute no name, so names and grants can come from
        // different sets of ids.
        var roleNames = await ctx.Roles.AsNoTracking()
            .Where(r => roleIds.Contains(r.Id))
            .Select(r => r.Name)
            .ToListAsync(cancellationToken).ConfigureAwait(false);
        var roleNameSet = roleNames
            .SelectMany(AdminRoles.GetEffectiveRoles)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToList();

        var grants = await ctx.RoleGrants.AsNoTracking()
            .Where(g => roleIds.Contains(g.RoleId))
            .ToListAsync(cancellationToken).ConfigureAwait(false);

        // When several roles grant the same permission, the level that compares greater under the
        // enum order wins. For example, Read from one role and Write from another leave Write if
        // Write is the larger value.
        var permissions = new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal);
        foreach (var g in grants)
        {
            if (!permissions.TryGetValue(g.PermissionId, out var existing) || g.Level > existing)
                permissions[g.PermissionId] = g.Level;
        }

        return new EffectiveRbacState(roleNameSet, permissions);
    }

    /// <summary>
    /// Creates a custom role and its grants in one transaction and returns the new role id on
    /// success.
    /// </summary>
    public async ValueTask<RbacMutationResult> CreateRoleAsync(
        string name,
        string description,
        IReadOnlyDictionary<string, AdminPermissionLevel> grants,
        string actorId,
        string actorName,
        bool actorIsAdmin,
        IReadOnlyDictionary<string, AdminPermissionLevel> actorPermissions,
        CancellationToken cancellationToken = default)
    {
        var trimmed = name.Trim();
        // The length is checked after trimming. "  A " becomes "A" with length 1 and is rejected;
        // 64 characters pass and 65 fail.
        if (trimmed.Length is < 2 or > 64)
            return new RbacMutationResult(RbacMutationStatus.ValidationError, "Role name must be 2–64 characters.");

        if (!HasTeamChange(actorIsAdmin, actorPermissions))
            return new RbacMutationResult(RbacMutationStatus.ValidationError, "Team change permission is required.");

        // Administrators skip this check. Others may only give levels no higher than their own for
        // each permission id.
        if (!actorIsAdmin && ExceedsPermissions(grants, actorPermissions))
            return new RbacMutationResult(RbacMutationStatus.ValidationError, "You cannot grant permissions you do not hold.");

        await using var ctx = _contextFactory();
        await using var tx = await BeginSerializableAsync(ctx, cancellationToken).ConfigureAwait(false);
        // The name match lowercases both sides, so "Ops" conflicts with an existing "ops".
        // Returning here disposes the transaction without committing it.
        if (await ctx.Roles.AnyAsync(r => r.Name.ToLower() == trimmed.ToLower(), cancellationToken).ConfigureAwait(false))
            return new RbacMutationResult(RbacMutationStatus.Conflict, "A role with this name already exists.");

        var role = new AdminRbacRole
        {
            Id = Guid.NewGuid(),
            Name = trimmed,
            Description = description.Trim(),
            IsBuiltIn = false,
            CreatedAt = DateTime.UtcNow
        };
        ctx.Roles.Add(role);

        // Entries at level None create no grant row. The audit entry still records the full
        // requested map, None entries included.
        foreach (var (permissionId, level) in grants.Where(kv => kv.Value != AdminPermissionLevel.None))
        {
            ctx.RoleGrants.Add(new AdminRoleGrant
            {
                RoleId = role.Id,
                PermissionId = permissionId,
                Level = level
            });
        }

        // The audit entry is queued before SaveChanges so the role, its grants and the audit row
        // are written together.
        AddAudit(ctx, actorId, actorName, "rbac_role_create", new { RoleId = role.Id, role.Name, grants });
        await ctx.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        // The commit follows the save; if the save throws, the transaction is disposed
        // uncommitted.
        await CommitAsync(tx, cancellationToken).ConfigureAwait(false);
        return new RbacMutationResult(RbacMutationStatus.Success, RoleId: role.Id);
    }

    /// <summary>
    /// Replaces a role's whole grant set. Users holding the role are given new security stamps.
    /// </summary>
    public async ValueTask<RbacMutationResult> UpdateRoleGrantsAsync(
        Guid roleId,
        IReadOnlyDictionary<string, AdminPermissionLevel> grants,
        string actorId,
        string actorName,
        bool actorIsAdmin,
        IReadOnlyDictionary<string, AdminPermissionLevel> actorPermissions,
        CancellationToken cancellationToken = default)
    {
        if (!HasTeamChange(actorIsAdmin, actorPermissions))
            return new RbacMutationResult(RbacMutationStatus.ValidationError, "Team change permission is required.");

        if (!actorIsAdmin && ExceedsPermissions(grants, actorPermissions))
            return new RbacMutationResult(RbacMutationStatus.ValidationError, "You cannot grant permissions you do not hold.");

        await using var ctx = _contextFactory();
        await using var tx = await BeginSerializableAsync(ctx, cancellationToken).ConfigureAwait(false);
        var role = await ctx.Roles.FirstOrDefaultAsync(r => r.Id == roleId, cancellationToken).ConfigureAwait(false);
        if (role is null)
            return new RbacMutationResult(RbacMutationStatus.NotFound, "Role not found.");
        // Both conditions must hold: a built-in role with another name, or a custom role named
        // Administrator, passes this check.
        if (role.IsBuiltIn && string.Equals(role.Name, AdminRoles.Administrator, StringComparison.OrdinalIgnoreCase))
            return new RbacMutationResult(RbacMutationStatus.ValidationError, "The built-in Administrator role cannot be edited.");

        // A non-administrator may not change a role linked to their own user id. If actorId does
        // not parse as a Guid, the lookup is skipped.
        if (!actorIsAdmin && Guid.TryParse(actorId, out var actorGuid)
            && await ctx.UserRoles.AnyAsync(ur => ur.UserId == actorGuid && ur.RoleId == roleId, cancellationToken)
                .ConfigureAwait(false))
        {
            return new RbacMutationResult(
                RbacMutationStatus.ValidationError,
                "Non-Administrators cannot edit a role they hold.");
        }

        // These rows are tracked, so RemoveRange schedules their deletion. Their old levels are
        // copied into oldMap first so the audit can show before and after.
        var oldGrants = await ctx.RoleGrants.Where(g => g.RoleId == roleId).ToListAsync(cancellationToken).ConfigureAwait(false);
        var oldMap = oldGrants.ToDictionary(g => g.PermissionId, g => g.Level);
        ctx.RoleGrants.RemoveRange(oldGrants);

        // The new set is written from scratch; entries at level None leave no row, so they remove
        // that permission.
        foreach (var (permissionId, level) in grants.Where(kv => kv.Value != AdminPermissionLevel.None))
        {
            ctx.RoleGrants.Add(new AdminRoleGrant
            {
                RoleId = roleId,
                PermissionId = permissionId,
                Level = level
            });
        }

        // Only users linked to the role are touched. Their CSV Roles stay as they are because the
        // role name does not change.
        var affectedUserIds = await ctx.UserRoles.Where(ur => ur.RoleId == roleId)
            .Select(ur => ur.UserId).ToListAsync(cancellationToken).ConfigureAwait(false);
        if (affectedUserIds.Count > 0)
        {
            var operators = await ctx.AdminUsers.Where(u => affectedUserIds.Contains(u.Id)).ToListAsync(cancellationToken)
                .ConfigureAwait(false);
            foreach (var op in operators)
                op.SecurityStamp = Guid.NewGuid().ToString("N");
        }

        AddAudit(ctx, actorId, actorName, "rbac_role_update",
            new { RoleId = roleId, role.Name, oldGrants = oldMap, grants });
        await ctx.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        await CommitAsync(tx, cancellationToken).ConfigureAwait(false);
        return new RbacMutationResult(RbacMutationStatus.Success, RoleId: roleId);
    }

    /// <summary>
    /// Deletes a custom role, strips its name from holders' CSV roles and renews their stamps, all
    /// in one transaction.
    /// </summary>
    public async ValueTask<RbacMutationResult> DeleteRoleAsync(Guid roleId, string actorId, string actorName, CancellationToken cancellationToken = default)
    {
        await using var ctx = _contextFactory();
        await using var tx = await BeginSerializableAsync(ctx, cancellationToken).ConfigureAwait(false);
        var role = await ctx.Roles.FirstOrDefaultAsync(r => r.Id == roleId, cancellationToken).ConfigureAwait(false);
        if (role is null)
            return new RbacMutationResult(RbacMutationStatus.NotFound, "Role not found.");
        // Every built-in role is refused here, not only Administrator.
        if (role.IsBuiltIn)
            return new RbacMutationResult(RbacMutationStatus.ValidationError, "Built-in roles cannot be deleted.");

        var affectedUserIds = await ctx.UserRoles.Where(ur => ur.RoleId == roleId)
            .Select(ur => ur.UserId).ToListAsync(cancellationToken).ConfigureAwait(false);
        // Each user holding the role loses it, so their CSV roles drop its name and they get a
        // new security stamp.
        if (affectedUserIds.Count > 0)
        {
            var operators = await ctx.AdminUsers.Where(u => affectedUserIds.Contains(u.Id)).ToListAsync(cancellationToken)
                .ConfigureAwait(false);
            foreach (var op in operators)
            {
                // Example: Roles "Ops, Viewer" with role name "ops" becomes "Viewer". Surviving
                // names are rejoined with bare commas, so spacing is lost.
                op.Roles = string.Join(',', op.Roles
                    .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Where(r => !string.Equals(r, role.Name, StringComparison.OrdinalIgnoreCase)));
                op.SecurityStamp = Guid.NewGuid().ToString("N");
            }
        }

        ctx.Roles.Remove(role);
        // The audit details use role.Name, which was read before the removal is saved.
        AddAudit(ctx, actorId, actorName, "rbac_role_delete", new { RoleId = roleId, role.Name });
        await ctx.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        await CommitAsync(tx, cancellationToken).ConfigureAwait(false);
        return new RbacMutationResult(RbacMutationStatus.Success, RoleId: roleId);
    }

    /// <summary>
    /// Replaces all of a user's role links and CSV roles. It guards self-edits, privilege
    /// escalation, changes to Administrator status and removal of the last active Administrator.
    /// </summary>
    public async ValueTask<RbacMutationResult> AssignUserRolesAsync(
        Guid targetUserId,
        IReadOnlyList<Guid> roleIds,
        string actorId,
        string actorName,
        bool actorIsAdmin,
        IReadOnlyDictionary<string, AdminPermissionLevel> actorPermissions,
        bool adminChangeAuthorized = true,
        CancellationToken cancellationToken = default)
    {
        if (!HasTeamChange(actorIsAdmin, actorPermissions))
            return new RbacMutationResult(RbacMutationStatus.ValidationError, "Team change permission is required.");

        // actorId is compared with the target's hyphenated Guid text, ignoring case, so an actor
        // id in another Guid format does not match.
        if (!actorIsAdmin && string.Equals(actorId, targetUserId.ToString(), StringComparison.OrdinalIgnoreCase))
            return new RbacMutationResult(RbacMutationStatus.ValidationError,
                "Non-Administrators cannot edit their own role assignments.");

        // Only PostgreSQL serialization failures are turned into a Conflict result; any other
        // exception propagates.
        try
        {
        await using var ctx = _contextFactory();
        await using var tx = await BeginSerializableAsync(ctx, cancellationToken).ConfigureAwait(false);
        var user = await ctx.AdminUsers.FirstOrDefaultAsync(u => u.Id == targetUserId, cancellationToken).ConfigureAwait(false);
        if (user is null)
            return new RbacMutationResult(RbacMutationStatus.NotFound, "User not found.");

        // Requested ids with no matching role are silently dropped. An empty list therefore clears
        // all of the user's roles.
        var roles = await ctx.Roles.Where(r => roleIds.Contains(r.Id)).ToListAsync(cancellationToken).ConfigureAwait(false);
        if (!actorIsAdmin)
        {
            var grants = await ctx.RoleGrants.Where(g => roleIds.Contains(g.RoleId)).ToListAsync(cancellationToken).ConfigureAwait(false);
            // Grants from all requested roles are merged per permission by taking the maximum
            // level, and that combined map must stay within the actor's own levels.
            var effective = grants
                .GroupBy(g => g.PermissionId)
                .ToDictionary(g => g.Key, g => g.Max(x => x.Level));
            if (ExceedsPermissions(effective, actorPermissions))
                return new RbacMutationResult(RbacMutationStatus.ValidationError,
                    "You cannot assign roles with permissions you do not hold.");
        }

        var existing = await ctx.UserRoles.Where(ur => ur.UserId == targetUserId).ToListAsync(cancellationToken).ConfigureAwait(false);

        // Collects every role whose name equals Administrator, ignoring case, whether built-in or
        // not.
        var adminRoleIds = await ctx.Roles.AsNoTracking()
            .Where(r => r.Name.ToLower() == AdminRoles.Administrator.ToLower())
            .Select(r => r.Id)
            .ToListAsync(cancellationToken).ConfigureAwait(false);
        // A user counts as an Administrator if either the CSV column or a link row says so.
        var wasAdmin = AdminRoles.HasAdministrator(user.Roles)
            || existing.Any(ur => adminRoleIds.Contains(ur.RoleId));
        var willBeAdmin = roles.Any(r => string.Equals(r.Name, AdminRoles.Administrator, StringComparison.OrdinalIgnoreCase));
        // Gaining or losing Administrator status needs adminChangeAuthorized. It defaults to true,
        // so callers must pass false to enforce the check.
        if (wasAdmin != willBeAdmin && !adminChangeAuthorized)
            return new RbacMutationResult(RbacMutationStatus.ValidationError,
                "Re-authentication with password or TOTP is required to change Administrator access.");

        // The last-admin guard runs only when an enabled user is losing Administrator status.
        // Disabled users and promotions skip it.
        if (!user.IsDisabled && wasAdmin && !willBeAdmin)
        {
            // Loads every user, plus the ids linked to any Administrator role, so both sources of
            // admin status are counted.
            var allUsers = await ctx.AdminUsers.AsNoTracking().ToListAsync(cancellationToken).ConfigureAwait(false);
            var adminUserIdsFromLinks = (await ctx.UserRoles.AsNoTracking()
                .Where(ur => adminRoleIds.Contains(ur.RoleId))
                .Select(ur => ur.UserId)
                .ToListAsync(cancellationToken).ConfigureAwait(false)).ToHashSet();
            var remainingAdmins = allUsers.Count(u =>
                !u.IsDisabled
                && (u.Id == targetUserId || u.Id != AdminRoles.BootstrapUserId)
                && (AdminRoles.HasAdministrator(u.Roles) || adminUserIdsFromLinks.Contains(u.Id)));
            // remainingAdmins still counts the target (the bootstrap user too), so at least one
            // active Administrator other than the target and the bootstrap user must exist before
            // the target loses the role. For example, two active admins including the target give
            // 2 and the change is allowed, while the target alone gives 1 and it is refused.
            if (remainingAdmins <= 1)
                return new RbacMutationResult(RbacMutationStatus.ValidationError,
                    "Cannot remove the last active Administrator.");
        }

        // The previous CSV is kept for the audit entry before it is overwritten.
        var oldCsv = user.Roles;
        ctx.UserRoles.RemoveRange(existing);
        // Distinct guards against duplicate role ids in the request, which would otherwise add the
        // same link twice.
        foreach (var roleId in roles.Select(r => r.Id).Distinct())
        {
            ctx.UserRoles.Add(new AdminUserRole { UserId = targetUserId, RoleId = roleId });
        }

        // The CSV is rebuilt from the matched role names in query order. An empty match gives an
        // empty string.
        user.Roles = string.Join(',', roles.Select(r => r.Name));
        // The stamp is renewed on every successful call, even when the role set is unchanged.
        user.SecurityStamp = Guid.NewGuid().ToString("N");

        AddAudit(ctx, actorId, actorName, "rbac_user_roles",
            new { TargetUserId = targetUserId, user.LoginName, oldRoles = oldCsv, roles = user.Roles });
        await ctx.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        await CommitAsync(tx, cancellationToken).ConfigureAwait(false);
        return new RbacMutationResult(RbacMutationStatus.Success);
        }
        catch (Exception ex) when (IsSerializationConflict(ex))
        {
            // Reached when the database reports a serialization failure during this method. The
            // caller gets a retryable Conflict instead of an exception.
            return new RbacMutationResult(RbacMutationStatus.Conflict,
                "Concurrent update detected; please retry.");
        }
    }

    /// <summary>
    /// Mirrors AssignUserRolesAsync for API keys, without the self-edit, Administrator and
    /// last-admin checks and without any security stamp.
    /// </summary>
    public async ValueTask<RbacMutationResult> AssignKeyRolesAsync(
        Guid keyId,
        IReadOnlyList<Guid> roleIds,
        string actorId,
        string actorName,
        bool actorIsAdmin,
        IReadOnlyDictionary<string, AdminPermissionLevel> actorPermissions,
        CancellationToken cancellationToken = default)
    {
        if (!HasTeamChange(actorIsAdmin, actorPermissions))
            return new RbacMutationResult(RbacMutationStatus.ValidationError, "Team change permission is required.");

        try
        {
        await using var ctx = _contextFactory();
        await using var tx = await BeginSerializableAsync(ctx, cancellationToken).ConfigureAwait(false);
        var key = await ctx.ApiKeys.FirstOrDefaultAsync(k => k.Id == keyId, cancellationToken).ConfigureAwait(false);
        if (key is null)
            return new RbacMutationResult(RbacMutationStatus.NotFound, "API key not found.");

        var roles = await ctx.Roles.Where(r => roleIds.Contains(r.Id)).ToListAsync(cancellationToken).ConfigureAwait(false);
        if (!actorIsAdmin)
        {
            var grants = await ctx.RoleGrants.Where(g => roleIds.Contains(g.RoleId)).ToListAsync(cancellationToken).ConfigureAwait(false);
            var effective = grants.GroupBy(g => g.PermissionId).ToDictionary(g => g.Key, g => g.Max(x => x.Level));
            if (ExceedsPermissions(effective, actorPermissions))
                return new RbacMutationResult(RbacMutationStatus.ValidationError,
                    "You cannot assign roles with permissions you do not hold.");
        }

        var existing = await ctx.KeyRoles.Where(kr => kr.KeyId == keyId).ToListAsync(cancellationToken).ConfigureAwait(false);

        // The previous CSV is kept for the audit entry.
        var oldCsv = key.Roles;
        ctx.KeyRoles.RemoveRange(existing);
        foreach (var roleId in roles.Select(r => r.Id).Distinct())
        {
            ctx.KeyRoles.Add(new AdminKeyRole { KeyId = keyId, RoleId = roleId });
        }

        // Rebuilt from matched role names, so unknown ids leave no trace in the key's CSV.
        key.Roles = string.Join(',', roles.Select(r => r.Name));

        AddAudit(ctx, actorId, actorName, "rbac_key_roles",
            new { KeyId = keyId, key.Name, oldRoles = oldCsv, roles = key.Roles });
        await ctx.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        await CommitAsync(tx, cancellationToken).ConfigureAwait(false);
        return new RbacMutationResult(RbacMutationStatus.Success);
        }
        catch (Exception ex) when (IsSerializationConflict(ex))
        {
            return new RbacMutationResult(RbacMutationStatus.Conflict,
                "Concurrent update detected; please retry.");
        }
    }

    /// <summary>
    /// An actor may change roles if they are an administrator or hold the "team" permission at
    /// Write or higher. A missing "team" entry is treated as None.
    /// </summary>
    private static bool HasTeamChange(
        bool actorIsAdmin,
        IReadOnlyDictionary<string, AdminPermissionLevel> actorPermissions) =>
        actorIsAdmin || actorPermissions.GetValueOrDefault("team", AdminPermissionLevel.None) >= AdminPermissionLevel.Write;

    /// <summary>
    /// EF Core can wrap the database error (for example in DbUpdateException), so the whole
    /// inner-exception chain is searched. SQLSTATE 40001 is PostgreSQL's serialization_failure.
    /// </summary>
    private static bool IsSerializationConflict(Exception ex)
    {
        for (Exception? e = ex; e is not null; e = e.InnerException)
        {
            if (e is PostgresException pg && pg.SqlState == "40001")
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true at the first permission whose requested level is above the held one, where a
    /// permission not held counts as None. An empty request never exceeds.
    /// </summary>
    private static bool ExceedsPermissions(
        IReadOnlyDictionary<string, AdminPermissionLevel> requested,
        IReadOnlyDictionary<string, AdminPermissionLevel> held)
    {
        foreach (var (id, level) in requested)
        {
            var have = held.GetValueOrDefault(id, AdminPermissionLevel.None);
            if (level > have)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Only queues the entry on the context; it is persisted by the caller's SaveChanges together
    /// with the change it describes. It is called only on paths headed for success, so it always
    /// records Succeeded.
    /// </summary>
    private static void AddAudit(
        AdminPanelContext ctx,
        string actorId,
        string actorName,
        string operation,
        object details)
    {
        // A single timestamp fills both StartedAt and CompletedAt.
        var completed = DateTime.UtcNow;
        ctx.AdminAuditEntries.Add(new AdminAuditEntry
        {
            Id = Guid.NewGuid(),
            StartedAt = completed,
            CompletedAt = completed,
            PrincipalId = actorId,
            PrincipalName = actorName,
            Frontend = "panel",
            Operation = operation,
            ArgumentsJson = JsonSerializer.Serialize(details),
            ResultJson = "{\"status\":\"Succeeded\"}",
            Outcome = "Succeeded"
        });
    }

    /// <summary>
    /// The context may return no transaction. In that case the mutation runs without one and the
    /// commit below does nothing.
    /// </summary>
    private static Task<IDbContextTransaction?> BeginSerializableAsync(
        AdminPanelContext ctx,
        CancellationToken cancellationToken) =>
        ctx.BeginSerializedMutationAsync(cancellationToken);

    /// <summary>
    /// Skips the commit when no transaction was opened, so callers can always await this after
    /// saving.
    /// </summary>
    private static Task CommitAsync(IDbContextTransaction? tx, CancellationToken cancellationToken) =>
        tx is not null ? tx.CommitAsync(cancellationToken) : Task.CompletedTask;
}
