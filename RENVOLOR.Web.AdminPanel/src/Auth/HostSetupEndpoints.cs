/*
 * Maps local-only HTTP endpoints for host setup and administration: checking and creating the
 * first admin account, one-time automatic sign-in, password reset, application shutdown and a
 * snapshot of network endpoints. Every handler first checks that the request comes from the host
 * computer and not through the website prefix. Most handlers go through IsAllowedCaller, which
 * also refuses browser-style headers and checks the optional setup token. A successful
 * first-account creation returns a one-time token, and the auto-signin endpoint later consumes it
 * from the same FirstHostAccountService to sign the new user in with a cookie.
 */
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authentication;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;
using Microsoft.AspNetCore.Http.HttpResults;

namespace RENVOLOR.Web.AdminPanel.Auth;

public static class HostSetupEndpoints
{
    /// <summary>
    /// Environment variable holding the setup token; when it is unset or empty, endpoints that
    /// don't require the token skip the header comparison.
    /// </summary>
    public const string TokenVariableName = "RENVOLOR_HOST_SETUP_TOKEN";
    public const string TokenHeaderName = "X-RENVOLOR-Host-Token";
    public const string FirstAccountPath = "/api/host-setup/first-account";
    public const string ResetPasswordPath = "/api/host-setup/reset-password";
    public const string EndpointsPath = "/api/internal/endpoints";

    public static IEndpointRouteBuilder MapHostSetupEndpoints(this IEndpointRouteBuilder endpoints)
    {
        endpoints.MapGet(FirstAccountPath, async (HttpContext context, FirstHostAccountService service) =>
        {
            if (!IsAllowedCaller(context, false)) return Results.StatusCode(StatusCodes.Status403Forbidden);
            var state = await service.GetStateAsync(context.RequestAborted);
            return Results.Json(new { databaseReady = state.DatabaseReady, needsFirstAccount = state.NeedsFirstAccount });
        }).AllowAnonymous();

        endpoints.MapPost(FirstAccountPath, async (HttpContext context, FirstAccountRequest request, FirstHostAccountService service) =>
        {
            if (!IsAllowedCaller(context, false)) return Results.StatusCode(StatusCodes.Status403Forbidden);
            var creation = await service.CreateFirstWithWebsiteKeyAsync(
                request.Name, request.Email, request.Password, request.Confirmation, context.RequestAborted);
            // Set before the result is built so that the response carrying the website key and
            // sign-in token is not stored by caches.
            context.Response.Headers.CacheControl = "no-store";
            // A sign-in token is issued only when creation reports Done and the name is non-blank;
            // auto-signin later looks up the trimmed name.
            string? signInToken = creation.Status == HostAccountStatus.Done && !string.IsNullOrWhiteSpace(request.Name)
                ? service.CreateOneTimeSignInToken(request.Name.Trim())
                : null;
            return ToResult(creation.Status, creation.WebsiteKey, signInToken);
        }).AllowAnonymous().DisableAntiforgery();

        // This endpoint skips IsAllowedCaller, so no Origin, Sec-Fetch-Site or setup-token check
        // applies here; the one-time token in the query string is the credential.
        endpoints.MapGet("/api/host-setup/auto-signin", async (HttpContext context, string token, FirstHostAccountService service, IAdminUserRepository users) =>
        {
            if (!HostComputerRequest.IsFromHostComputer(context) || WebsitePrefixMiddleware.IsThroughWebsite(context.Request))
                return Results.StatusCode(StatusCodes.Status403Forbidden);
            // The token is consumed, so a second request with the same value fails and is sent to
            // the login page.
            if (!service.TryConsumeOneTimeSignInToken(token, out var loginName))
                return Results.Redirect("/login", permanent: false, preserveMethod: false);
            // The name is trimmed and upper-cased with the invariant culture to match the
            // normalized lookup key; a user removed after the token was issued also ends at the
            // login redirect.
            var user = await users.GetByNormalizedLoginNameAsync(loginName.Trim().ToUpperInvariant(), context.RequestAborted);
            if (user is null)
                return Results.Redirect("/login", permanent: false, preserveMethod: false);
            await context.SignInAsync("Cookies", CreateAutoSignInPrincipal(user), new AuthenticationProperties { IsPersistent = true });
            return Results.Redirect("/", permanent: false, preserveMethod: false);
        }).AllowAnonymous();

        endpoints.MapPost(ResetPasswordPath, async (HttpContext context, ResetPasswordRequest request, FirstHostAccountService service) =>
        {
            // tokenRequired is true, so resets are always refused when RENVOLOR_HOST_SETUP_TOKEN
            // is unset or empty.
            if (!IsAllowedCaller(context, true)) return Results.StatusCode(StatusCodes.Status403Forbidden);
            var status = await service.ResetPasswordAsync(request.Name, request.Password, request.Confirmation, context.RequestAborted);
            return ToResult(status);
        }).AllowAnonymous().DisableAntiforgery();

        // Shutdown endpoint: only the host computer with the
        // correct token can stop the host application. If no token is configured,
        // shutdown is disabled entirely.
        endpoints.MapPost("/api/internal/shutdown", (HttpContext context, Microsoft.Extensions.Hosting.IHostApplicationLifetime lifetime) =>
        {
            if (!HostComputerRequest.IsFromHostComputer(context) || WebsitePrefixMiddleware.IsThroughWebsite(context.Request))
                return Results.StatusCode(StatusCodes.Status403Forbidden);

            var expected = Environment.GetEnvironmentVariable("RENVOLOR_SHUTDOWN_TOKEN");
            var supplied = context.Request.Headers["X-RENVOLOR-Shutdown-Token"].ToString();
            // Both values must be non-empty before the constant-time comparison, and
            // FixedTimeEquals also returns false when the byte lengths differ.
            if (string.IsNullOrEmpty(expected)
                || string.IsNullOrEmpty(supplied)
                || !CryptographicOperations.FixedTimeEquals(
                    Encoding.UTF8.GetBytes(expected),
                    Encoding.UTF8.GetBytes(supplied)))
            {
                return Results.StatusCode(StatusCodes.Status403Forbidden);
            }

            // StopApplication only signals the host to begin stopping, so the OK response is still
            // returned to the caller.
            lifetime.StopApplication();
            return Results.Ok(new { ok = true });
        }).AllowAnonymous().DisableAntiforgery();

        endpoints.MapGet(EndpointsPath, (HttpContext context) =>
        {
            if (!IsAllowedCaller(context, false)) return Results.StatusCode(StatusCodes.Status403Forbidden);
            context.Response.Headers.CacheControl = "no-store";
            return Results.Json(new
            {
                seasonAgeUtc = RenvolorSeasonInstance.Current,
                processId = Environment.ProcessId,
                processStartedUtc = EndpointRegistry.ProcessStartedUtc,
                bridgePortOffset = ProxyHeader.BridgePortOffset,
                bridgePortOffsetError = ProxyHeader.BridgePortOffsetError,
                endpoints = EndpointRegistry.Snapshot().Select(e => new
                {
                    role = e.Role, serverId = e.ServerId, clientVariant = e.ClientVariant,
                    primaryBindAddress = e.PrimaryBindAddress, primaryPort = e.PrimaryPort,
                    primaryState = e.PrimaryState.ToString(), advertisedHost = e.AdvertisedHost, advertisedPort = e.AdvertisedPort,
                    bridgeBindAddress = e.BridgeBindAddress, bridgePort = e.BridgePort, bridgeState = e.BridgeState.ToString(),
                    bridgeError = e.BridgeError, bridgeAttempts = e.BridgeAttempts, bridgeBoundUtc = e.BridgeBoundUtc
                })
            });
        }).AllowAnonymous();

        return endpoints;
    }

    /// <summary>
    /// Returns true only for requests from the host computer, not through the website prefix,
    /// without Origin or Sec-Fetch-Site headers, and with a matching token when one is configured.
    /// Example: with the variable unset, tokenRequired false gives true and tokenRequired true
    /// gives false.
    /// </summary>
    public static bool IsAllowedCaller(HttpContext context, bool tokenRequired)
    {
        if (!HostComputerRequest.IsFromHostComputer(context) || WebsitePrefixMiddleware.IsThroughWebsite(context.Request))
        {
            return false;
        }

        // Browsers attach these headers to many requests, so refusing them keeps web pages from
        // driving these endpoints even when the page runs on the host computer.
        if (context.Request.Headers.ContainsKey("Origin") || context.Request.Headers.ContainsKey("Sec-Fetch-Site"))
        {
            return false;
        }

        var expected = Environment.GetEnvironmentVariable(TokenVariableName);
        if (string.IsNullOrEmpty(expected))
        {
            return !tokenRequired;
        }

        // A missing header reads as an empty string, whose zero-length bytes never equal a
        // non-empty expected token.
        var supplied = context.Request.Headers[TokenHeaderName].ToString();
        var expectedBytes = Encoding.UTF8.GetBytes(expected);
        var suppliedBytes = Encoding.UTF8.GetBytes(supplied);
        return CryptographicOperations.FixedTimeEquals(expectedBytes, suppliedBytes);
    }

    /// <summary>
    /// The name and role claim types equal ClaimTypes.Name and ClaimTypes.Role, so Identity.Name
    /// and IsInRole read this user's claims.
    /// </summary>
    internal static ClaimsPrincipal CreateAutoSignInPrincipal(AdminUser user)
        => new(new ClaimsIdentity(AdminLoginService.CreateClaims(user, false, null),
            "Cookies", "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", "http://schemas.microsoft.com/ws/2008/06/identity/claims/role"));

    private static IResult ToResult(HostAccountStatus status, string? websiteKey = null, string? signInToken = null)
    {
        var code = status switch
        {
            HostAccountStatus.Done => StatusCodes.Status200OK,
            HostAccountStatus.NotAllowed => StatusCodes.Status409Conflict,
            HostAccountStatus.DatabaseNotReady => StatusCodes.Status503ServiceUnavailable,
            HostAccountStatus.RateLimited => StatusCodes.Status429TooManyRequests,
            HostAccountStatus.Failed => StatusCodes.Status500InternalServerError,
            _ => StatusCodes.Status400BadRequest
        };
        // With neither extra value, the body holds only the status name, for example
        // {"status":"RateLimited"} with 429; otherwise websiteKey and signInToken are added beside
        // it.
        if (websiteKey is null && signInToken is null)
        {
            return Results.Json(new { status = status.ToString() }, statusCode: code);
        }

        return Results.Json(new { status = status.ToString(), websiteKey, signInToken }, statusCode: code);
    }

    public sealed record FirstAccountRequest(string Name, string Email, string Password, string Confirmation);
    public sealed record ResetPasswordRequest(string Name, string Password, string Confirmation);
}
