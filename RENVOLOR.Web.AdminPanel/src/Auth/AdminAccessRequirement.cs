using Microsoft.AspNetCore.Authorization;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
///  Permission-based admin access gate.
///  - Demo mode       : first-user flow (no users yet) → pass-through.
///  - Otherwise       : requires an authenticated user with RequiredRole in the user's roles, OR
///    the user's per-section permission record satisfies the implied minimum level for the
///    equivalent predefined role name:
///      Viewer        → at least one section has permission >= Read
///      Operator      → Server >= Execute OR Players >= Execute
///      CashShop      → CashShop >= Execute
///      Administrator → Team >= Execute and the Administrator role
/// </summary>
public class AdminAccessRequirementHandler : AuthorizationHandler<AdminAccessRequirement>
{
    private readonly AdminUserAvailabilityService _userAvailability;
    /// <summary>
    /// Optional; when absent, demo mode counts as off and the first-user pass-through never
    /// applies.
    /// </summary>
    private readonly Operations.AdminAuditSettings? _auditSettings;

    public AdminAccessRequirementHandler(
        AdminUserAvailabilityService userAvailability,
        Operations.AdminAuditSettings? auditSettings = null)
    {
        _userAvailability = userAvailability;
        _auditSettings = auditSettings;
    }

    protected override async Task HandleRequirementAsync(
        AuthorizationHandlerContext context,
        AdminAccessRequirement requirement)
    {
        // ── Demo mode: first-user flow — pass while no user exists ───────────
        if (_auditSettings?.IsDemo == true)
        {
            // This is checked on every request, so the pass-through ends as soon as the first
            // account exists.
            var hasUser = await _userAvailability.AnyUserExistsAsync().ConfigureAwait(false);
            if (!hasUser)
            {
                context.Succeed(requirement);
                return;
            }
        }

        // ── Require authentication first ─────────────────────────────────────
        if (context.User.Identity?.IsAuthenticated != true)
            return;

        // Predefined roles: check claims locally without a DB round-trip.
        if (requirement.RequiredRole is null || context.User.IsInRole(requirement.RequiredRole))
        {
            context.Succeed(requirement);
            return;
        }

        // ── Permission-based fallback ─────────────────────────────────────────
        var permissions = Persistence.AdminAuth.AdminPermissionRegistry
            .GetPermissions(context.User);

        // Stays false for any RequiredRole outside the four names below, so an unknown role can
        // only pass via IsInRole above.
        bool satisfied = false;

        // Role names are compared ordinally, so a RequiredRole differing only in case matches no
        // branch here.
        if (string.Equals(requirement.RequiredRole,
                Persistence.AdminAuth.AdminRoles.Viewer, StringComparison.Ordinal))
        {
            // Viewer floor: at least Read on any section.
            satisfied = permissions.Values.Any(l => l >= Persistence.AdminAuth.AdminPermissionLevel.Read);
        }
        else if (string.Equals(requirement.RequiredRole,
                Persistence.AdminAuth.AdminRoles.Operator, StringComparison.Ordinal))
        {
            // Operator floor: Server or Players at Execute.
            satisfied =
                Persistence.AdminAuth.AdminPermissionRegistry.HasPermission(
                    permissions, "server",
                    Persistence.AdminAuth.AdminPermissionLevel.Execute)
                || Persistence.AdminAuth.AdminPermissionRegistry.HasPermission(
                    permissions, "players",
                    Persistence.AdminAuth.AdminPermissionLevel.Execute);
        }
        else if (string.Equals(requirement.RequiredRole,
                Persistence.AdminAuth.AdminRoles.CashShop, StringComparison.Ordinal))
        {
            // CashShop floor: only the cashshop section at Execute counts.
            satisfied = Persistence.AdminAuth.AdminPermissionRegistry.HasPermission(
                permissions, "cashshop",
                Persistence.AdminAuth.AdminPermissionLevel.Execute);
        }
        else if (string.Equals(requirement.RequiredRole,
                Persistence.AdminAuth.AdminRoles.Administrator, StringComparison.Ordinal))
        {
            // Administrator in the per-section permission model means Team at Execute.
            satisfied =
                Persistence.AdminAuth.AdminPermissionRegistry.HasPermission(
                    permissions, "team",
                    Persistence.AdminAuth.AdminPermissionLevel.Execute)
                && context.User.IsInRole(Persistence.AdminAuth.AdminRoles.Administrator);
        }

        // Only success is recorded; an unmet floor is not turned into an explicit Fail.
        if (satisfied)
            context.Succeed(requirement);
    }
}

/// <summary>
/// Authorization requirement for admin access, carrying a specific RequiredRole.
///
/// RequiredRole = null means any authenticated user passes
/// (and, in demo mode, any request while no user account exists).
/// </summary>
public record AdminAccessRequirement(string? RequiredRole = null) : IAuthorizationRequirement;
