using System.Security.Claims;
using RENVOLOR.Persistence.AdminAuth;
using Microsoft.AspNetCore.Components.Authorization;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Gives the stored account of the operator signed in to the current circuit.
/// </summary>
public class CurrentAdminUserService
{
    private readonly AuthenticationStateProvider _authenticationStateProvider;
    private readonly IAdminUserRepository _users;

    /// <summary>
    /// Initializes a new instance of the <see cref="CurrentAdminUserService"/> class.
    /// </summary>
    public CurrentAdminUserService(AuthenticationStateProvider authenticationStateProvider, IAdminUserRepository users)
    {
        _authenticationStateProvider = authenticationStateProvider;
        _users = users;
    }

    /// <summary>The signed-in account, or null when nobody or an API key is signed in.</summary>
    public async Task<AdminUser?> GetCurrentUserAsync(CancellationToken cancellationToken = default)
    {
        var state = await _authenticationStateProvider.GetAuthenticationStateAsync().ConfigureAwait(false);
        return state.User.Identity?.IsAuthenticated == true
            && Guid.TryParse(state.User.FindFirst(ClaimTypes.NameIdentifier)?.Value, out var id)
            ? await _users.GetByIdAsync(id, cancellationToken).ConfigureAwait(false)
            : null;
    }
}
