using System.Net;
using Microsoft.AspNetCore.Http;

namespace RENVOLOR.Launcher;

/// <summary>
/// Isolates the Launcher's local-host form from the public reverse-proxy
/// listener. The form is allowed only for a direct loopback connection whose
/// host names this machine and which carries no forwarding headers; a
/// cross-site request, or a same-site one that is not a safe method, is
/// refused, as is a non-local Origin.
/// </summary>
internal static class HostOnly
{
    public const string HostTokenCookieName = "renvolor_host_token";

    /// <summary>
    /// The host check runs first, and an empty expected token then refuses every request. The
    /// header is tried before the cookie.
    /// </summary>
    public static bool HasHostToken(HttpContext context, string? expectedToken)
    {
        if (!IsHostRequest(context))
        {
            return false;
        }

        if (string.IsNullOrEmpty(expectedToken))
        {
            return false;
        }

        if (HostSetupSecret.Matches(context.Request.Headers["X-RENVOLOR-Host-Token"].ToString(), expectedToken))
        {
            return true;
        }

        // A missing cookie is compared as an empty string.
        return HostSetupSecret.Matches(context.Request.Cookies[HostTokenCookieName] ?? string.Empty, expectedToken);
    }

    /// <summary>
    /// Grants a host request the per-process setup token as an HttpOnly,
    /// strict same-site cookie, so a child frame that cannot send the header
    /// still carries the token.
    /// </summary>
    public static void IssueHostTokenCookie(HttpContext context, string? token)
    {
        // No cookie is issued when no token is configured or the request is not a host request.
        if (string.IsNullOrEmpty(token) || !IsHostRequest(context))
        {
            return;
        }

        // HttpOnly keeps the token out of page script, and Strict stops the browser from sending
        // it on cross-site requests. IsEssential lets it be set even under a consent policy, and
        // Path "/" covers every endpoint.
        context.Response.Cookies.Append(
            HostTokenCookieName,
            token,
            new CookieOptions
            {
                HttpOnly = true,
                SameSite = SameSiteMode.Strict,
                Path = "/",
                IsEssential = true
            });
    }

    public static bool IsHostRequest(HttpContext context)
    {
        var remote = context.Connection.RemoteIpAddress;
        // A connection with no remote address (null) is not refused by this check.
        if (remote is not null && !IPAddress.IsLoopback(remote))
        {
            return false;
        }

        // The request host must itself name this machine.
        if (!IsLocalName(context.Request.Host.Host))
        {
            return false;
        }

        // A forwarded hop is never a direct host request; an ordinary
        // browser/client sends none of these on a direct request.
        if (ForwardingHeaders.Any(context.Request.Headers.ContainsKey))
        {
            return false;
        }

        // Sec-Fetch-Site cross-site is always refused; same-site is tolerated
        // only for safe GET/HEAD requests.
        var isSafeMethod = HttpMethods.IsGet(context.Request.Method)
            || HttpMethods.IsHead(context.Request.Method);
        // A request without Sec-Fetch-Site, or with "same-origin" or "none", is not refused here.
        if (context.Request.Headers.TryGetValue("Sec-Fetch-Site", out var site))
        {
            if (site.ToString() == "cross-site" || (site.ToString() == "same-site" && !isSafeMethod))
            {
                return false;
            }
        }

        if (context.Request.Headers.TryGetValue("Origin", out var origin)
            && !string.IsNullOrEmpty(origin.ToString()))
        {
            if (!Uri.TryCreate(origin.ToString(), UriKind.Absolute, out var originUri)
                || !IsLocalName(originUri.Host)
                || originUri.Port != (context.Request.Host.Port ?? (context.Request.IsHttps ? 443 : 80)))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A host request that identifies itself as an iframe and carries a
    /// loopback referrer with the admin URL's scheme and port.
    /// </summary>
    public static bool IsAdminFrame(HttpContext context, Uri adminUrl)
    {
        // The admin URL itself must name this machine. Otherwise no frame request qualifies.
        if (!IsHostRequest(context)
            || context.Request.Headers["Sec-Fetch-Dest"] != "iframe"
            || !Uri.TryCreate((string?)context.Request.Headers.Referer, UriKind.Absolute, out var referrer)
            || !referrer.IsLoopback
            || !IsLocalName(adminUrl.Host))
        {
            return false;
        }

        return referrer.Scheme == adminUrl.Scheme && referrer.Port == adminUrl.Port;
    }

    private static readonly string[] ForwardingHeaders =
    [
        "X-Forwarded-For",
        "X-Forwarded-Host",
        "X-Forwarded-Proto",
        "Forwarded",
        "X-Real-IP",
        "CF-Connecting-IP",
        "True-Client-IP",
        "Via"
    ];

    /// <summary>
    /// Brackets are stripped so that an IPv6 literal such as [::1] parses as loopback.
    /// </summary>
    private static bool IsLocalName(string host)
        => string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) ||
            IPAddress.TryParse(host.Trim('[', ']'), out var address) && IPAddress.IsLoopback(address);
}
