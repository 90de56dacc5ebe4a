using System.Security.Claims;
using RENVOLOR.Persistence.AdminAuth;
using Microsoft.AspNetCore.Components.Authorization;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Operations;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Resolves the current actor for panel, generic API, and MCP services. The setup window needs a
/// live panel circuit so the first user can be created before authentication; other entry points never
/// treat the absence of users as anonymous access.</summary>
public sealed class AdminOperationContext : IAdminOperationContext
{
    private readonly IHttpContextAccessor http;
    private readonly AuthenticationStateProvider authentication;
    private readonly AdminUserAvailabilityService userAvailability;
    private readonly AdminOperationCircuitState circuit;
    private readonly AdminPrincipalValidator? principalValidator;

    /// <summary>Initializes the actor resolver.</summary>
    /// <param name="http">Current HTTP request for API and MCP callers.</param>
    /// <param name="authentication">Blazor authentication state for an interactive panel circuit.</param>
    /// <param name="userAvailability">Detects the first-account setup window.</param>
    /// <param name="circuit">Circuit state captured by the DI container.</param>
    /// <param name="principalValidator">Optional validator that reloads the stored account for panel sessions.</param>
    public AdminOperationContext(
        IHttpContextAccessor http,
        AuthenticationStateProvider authentication,
        AdminUserAvailabilityService userAvailability,
        AdminOperationCircuitState circuit,
        AdminPrincipalValidator? principalValidator = null)
    {
        this.http = http;
        this.authentication = authentication;
        this.userAvailability = userAvailability;
        this.circuit = circuit;
        this.principalValidator = principalValidator;
    }

    /// <inheritdoc />
    public async ValueTask<AdminActor> GetActorAsync(CancellationToken cancellationToken)
    {
        var context = http.HttpContext;
        // Matching is by path segment, so "/api/x" and "/api" match but "/apix" does not. A null
        // HttpContext makes both flags false.
        var isMcp = context?.Request.Path.StartsWithSegments("/mcp") == true;
        var isApi = context?.Request.Path.StartsWithSegments("/api") == true;
        // An open circuit only counts when the request is not an API or MCP call. With no request
        // and no open circuit, the call is rejected.
        var isPanel = !isMcp && !isApi && circuit.IsOpen;
        if (!isMcp && !isApi && !isPanel)
        {
            throw new AdminOperationException("Admin operations require an open panel circuit or an API endpoint.", AdminOperationErrorKind.Validation);
        }

        // The null-forgiving operator holds because isMcp and isApi can only be true when a
        // context exists.
        var principal = isMcp || isApi
            ? context!.User
            : (await authentication.GetAuthenticationStateAsync().ConfigureAwait(false)).User;

        // HttpContext.User may expose both the cookie identity and the API-key identity. Never
        // merge them: when an API-key identity is present, it is chosen explicitly on its own.
        var selectedIdentity = principal.Identities.FirstOrDefault(identity => identity.HasClaim(claim => claim.Type == ApiKeyAuthenticationDefaults.ClientIdClaimType));
        if (selectedIdentity is not null)
        {
            // Rebuilding the principal from that one identity drops the cookie's roles, tool
            // groups and name.
            principal = new ClaimsPrincipal(selectedIdentity);
        }

        if (principal.Identity?.IsAuthenticated != true)
        {
            // The setup actor is granted only to unauthenticated panel callers, and only while no
            // user exists. API and MCP callers, and any authenticated caller, never receive it.
            if (isPanel && !await userAvailability.AnyUserExistsAsync(cancellationToken).ConfigureAwait(false))
            {
                return new AdminActor(
                    "setup",
                    "Initial setup",
                    "panel",
                    [AdminRoles.Administrator])
                {
                    IsInitialSetup = true,
                };
            }

            throw new AdminOperationException("An authenticated administrator or API client is required.", AdminOperationErrorKind.Validation);
        }

        // A plain /api request may use either a cookie or an API key, but MCP accepts only the
        // key.
        if (isMcp && !principal.HasClaim(claim => claim.Type == ApiKeyAuthenticationDefaults.ClientIdClaimType))
        {
            throw new AdminOperationException("MCP requires an API key identity.", AdminOperationErrorKind.Validation);
        }

        // The API client id wins over NameIdentifier whenever both are present.
        var identity = principal.FindFirst(ApiKeyAuthenticationDefaults.ClientIdClaimType)?.Value
            ?? principal.FindFirst(ClaimTypes.NameIdentifier)?.Value;
        if (string.IsNullOrEmpty(identity))
        {
            throw new AdminOperationException("The caller has no stable identity.", AdminOperationErrorKind.Validation);
        }

        // Tool-group filters are hints only. Panel sessions keep those hints, but effective
        // permissions and roles are taken from the stored account on every request so role and
        // permission changes revoke earlier cookies without waiting for cookie expiry or logout.
        // API clients have no local account, and setup actors have no server user yet.
        IReadOnlyList<string>? freshRoles = null;
        IReadOnlyDictionary<string, AdminPermissionLevel>? freshPermissions = null;
        if (isPanel && principalValidator is not null)
        {
            var (status, user, accessState) = await principalValidator.ValidateWithStateAsync(principal, cancellationToken).ConfigureAwait(false);
            // Only Invalid rejects the call. Any other status continues and may still supply fresh
            // roles and permissions.
            if (status == AdminPrincipalStatus.Invalid)
            {
                throw new AdminOperationException("The admin panel session is no longer valid.", AdminOperationErrorKind.Validation);
            }

            // A supplied access state is preferred to parsing the stored role list.
            if (accessState is not null)
            {
                freshRoles = accessState.Roles;
                freshPermissions = accessState.Permissions;
            }
            else if (user is not null)
            {
                // A null role list yields no roles. "Admin, ,Viewer" splits to "Admin" and
                // "Viewer", each is expanded through AdminRoles.GetEffectiveRoles, and duplicates
                // are then removed ignoring case.
                freshRoles = (user.Roles ?? string.Empty)
                        .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                        .SelectMany(AdminRoles.GetEffectiveRoles)
                        .Distinct(StringComparer.OrdinalIgnoreCase)
                        .ToArray();
                freshPermissions = AdminPermissionRegistry.FromCsvRoles(user.Roles);
            }
        }

        // Claims are used for roles and permissions when nothing fresh was loaded: for API, MCP, a
        // missing validator, or a validator returning neither user nor state. The display name
        // falls back to the identity, and a missing tool-group claim becomes an empty string.
        return new AdminActor(
            identity,
            principal.Identity.Name ?? identity,
            isMcp ? "mcp" : isApi ? "api" : "panel",
            freshRoles ?? principal.FindAll(ClaimTypes.Role).Select(c => c.Value).ToArray())
        {
            AllowedToolGroups = principal.FindFirst(AdminToolGroups.ClaimType)?.Value ?? string.Empty,
            Permissions = freshPermissions ?? AdminPermissionRegistry.GetPermissions(principal),
        };
    }
}
