/*
 * Authenticates requests that carry an API key header. The raw key is hashed with
 * ApiKeyGenerator.Hash and looked up by that hash. A matching key becomes an ApiKeyClient, whose
 * claims form the principal of the ticket. A request without the header gets no result, so other
 * schemes can still try it. An unknown or disabled key fails authentication, and permissions are
 * only loaded when a role service is registered.
 */
using System.Security.Claims;
using System.Text.Encodings.Web;
using RENVOLOR.Persistence.AdminAuth;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Signs in the caller of a request which carries an enabled API key in the
/// <see cref="ApiKeyAuthenticationDefaults.HeaderName"/> header.
/// </summary>
public class ApiKeyAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
{
    private readonly IApiKeyRepository _apiKeys;
    private readonly IAdminRbacService? _rbac;

    /// <summary>
    /// Initializes a new instance of the <see cref="ApiKeyAuthenticationHandler"/> class.
    /// </summary>
    public ApiKeyAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger,
        UrlEncoder encoder, IApiKeyRepository apiKeys, IAdminRbacService? rbac = null)
        : base(options, logger, encoder)
    {
        _apiKeys = apiKeys;
        _rbac = rbac;
    }

    /// <inheritdoc />
    protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        // If the header occurs more than once, StringValues.ToString joins the values with commas,
        // and that joined string is what gets hashed.
        var supplied = Request.Headers[ApiKeyAuthenticationDefaults.HeaderName].ToString();
        if (string.IsNullOrWhiteSpace(supplied))
        {
            return AuthenticateResult.NoResult();
        }

        // Only the SHA-256 hex of the supplied key is compared, never the raw key. Hash trims the
        // key first, so surrounding whitespace in the header makes no difference.
        var apiKey = await _apiKeys.GetEnabledByHashAsync(ApiKeyGenerator.Hash(supplied), Context.RequestAborted).ConfigureAwait(false);
        // The disabled flag is checked on the returned key as well as by the repository query.
        if (apiKey is null || apiKey.IsDisabled)
        {
            return AuthenticateResult.Fail("The API key is unknown or disabled.");
        }

        // Empty parts are dropped and names are trimmed, so a roles value of "Admin, Viewer,,"
        // yields ["Admin", "Viewer"].
        var roles = apiKey.Roles.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var client = new ApiKeyClient(apiKey.Id, apiKey.Name, roles)
        {
            AllowedToolGroups = apiKey.AllowedToolGroups,
            Permissions = _rbac is null
                ? null
                : await _rbac.GetKeyPermissionsAsync(apiKey.Id, apiKey.Roles, Context.RequestAborted).ConfigureAwait(false),
        };
        // Naming ClaimTypes.Name and ClaimTypes.Role as the name and role claim types makes
        // Identity.Name and IsInRole read those claims from the list that CreateClaims returns.
        var identity = new ClaimsIdentity(client.CreateClaims(), Scheme.Name, ClaimTypes.Name, ClaimTypes.Role);
        return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), Scheme.Name));
    }
}
