using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Evaluates authorization policies for the current user.
/// </summary>
public class AdminPolicyGuard
{
    private readonly AuthenticationStateProvider _authenticationStateProvider;
    private readonly IAuthorizationService _authorizationService;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdminPolicyGuard"/> class.
    /// </summary>
    public AdminPolicyGuard(AuthenticationStateProvider authenticationStateProvider, IAuthorizationService authorizationService)
    {
        _authenticationStateProvider = authenticationStateProvider;
        _authorizationService = authorizationService;
    }

    /// <summary>
    /// Returns true, if the current user fulfills the given authorization policy.
    /// </summary>
    public async Task<bool> IsAuthorizedAsync(string policyName)
    {
        // The state is read on every call, so the answer follows whoever is signed in at that
        // moment.
        var authState = await _authenticationStateProvider.GetAuthenticationStateAsync().ConfigureAwait(false);
        // With the default authorization service, an unregistered policy name throws rather than
        // returning false.
        var result = await _authorizationService.AuthorizeAsync(authState.User, policyName).ConfigureAwait(false);

        return result.Succeeded;
    }

    /// <summary>
    /// Throws when the current user doesn't fulfill the authorization policy.
    /// </summary>
    public async Task EnsureAuthorizedAsync(string policyName)
    {
        // Callers must handle UnauthorizedAccessException; IsAuthorizedAsync is the variant that
        // doesn't throw on denial.
        if (!await IsAuthorizedAsync(policyName).ConfigureAwait(false))
        {
            throw new System.UnauthorizedAccessException($"The current user doesn't fulfill the authorization policy '{policyName}'.");
        }
    }
}
