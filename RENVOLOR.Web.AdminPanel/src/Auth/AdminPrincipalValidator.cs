using System.Security.Claims;
using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Checks a panel sign-in against the stored account, so that disabling an account or changing
/// its password or roles ends the sign-ins made before.
/// </summary>
public class AdminPrincipalValidator
{
    private readonly IAdminUserRepository _users;
    private readonly IAdminRbacService? _rbac;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdminPrincipalValidator"/> class.
    /// </summary>
    public AdminPrincipalValidator(IAdminUserRepository users, IAdminRbacService? rbac = null)
    {
        _users = users;
        _rbac = rbac;
    }

    /// <summary>Checks the sign-in.</summary>
    public async ValueTask<AdminPrincipalStatus> ValidateAsync(ClaimsPrincipal principal, CancellationToken cancellationToken = default)
        => (await ValidateWithStateAsync(principal, cancellationToken).ConfigureAwait(false)).Status;

    /// <summary>
    /// Checks the sign-in and returns the stored account and, where the role service is
    /// available, its current roles and permissions.
    /// </summary>
    public async ValueTask<(AdminPrincipalStatus Status, AdminUser? User, EffectiveRbacState? AccessState)> ValidateWithStateAsync(
        ClaimsPrincipal principal, CancellationToken cancellationToken = default)
    {
        if (principal.Identity?.IsAuthenticated != true
            || principal.HasClaim(c => c.Type == ApiKeyAuthenticationDefaults.ClientIdClaimType))
        {
            return (AdminPrincipalStatus.Anonymous, null, null);
        }

        if (!Guid.TryParse(principal.FindFirst(ClaimTypes.NameIdentifier)?.Value, out var userId))
        {
            return (AdminPrincipalStatus.Invalid, null, null);
        }

        var user = await _users.GetByIdAsync(userId, cancellationToken).ConfigureAwait(false);
        var stamp = principal.FindFirst(AdminAuthenticationDefaults.SecurityStampClaimType)?.Value;
        if (user is null || user.IsDisabled || !string.Equals(stamp, user.SecurityStamp, StringComparison.Ordinal))
        {
            return (AdminPrincipalStatus.Invalid, user, null);
        }

        var state = _rbac is null
            ? null
            : await _rbac.GetUserEffectiveStateAsync(user.Id, user.Roles, cancellationToken).ConfigureAwait(false);
        return (AdminPrincipalStatus.Valid, user, state);
    }
}
