using System.Text.RegularExpressions;
using RENVOLOR.Web.AdminPanel.Auth;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace RENVOLOR.Web.AdminPanel;

/// <summary>
/// Trusts a loopback-only <c>X-RENVOLOR-Website-Prefix</c> header that the website's reverse proxy adds on
/// admin-panel requests, and applies it as the admin panel's PathBase: the website's per-server
/// routing prefix, plus an optional <c>/s9</c> or <c>/arena</c> suffix. PathBase is set before routing,
/// so the URLs the panel emits carry the same prefix the website was opened at.
/// A request carrying the header from anywhere but loopback, or with a malformed prefix, is rejected.
/// </summary>
public static partial class WebsitePrefixMiddleware
{
    /// <summary>
    /// The website proxy has to send exactly this header name. IsThroughWebsite uses the same name
    /// to tell proxied requests apart from host-local ones.
    /// </summary>
    public const string HeaderName = "X-RENVOLOR-Website-Prefix";

    /// <summary>True when <paramref name="request"/> came through the website proxy rather than a host-local admin URL.</summary>
    public static bool IsThroughWebsite(HttpRequest request) => request.Headers.ContainsKey(HeaderName);

    public static IApplicationBuilder UseWebsitePrefix(this IApplicationBuilder app)
    {
        return app.Use(async (context, next) =>
        {
            // A request without the header skips every check below and keeps its PathBase. This is
            // the host-local route into the panel.
            if (!context.Request.Headers.TryGetValue(HeaderName, out var prefixValues))
            {
                await next(context).ConfigureAwait(false);
                return;
            }

            var prefix = prefixValues.ToString();
            var remote = context.Connection.RemoteIpAddress;
            // Only a loopback peer may set a prefix. An unknown remote address also fails. Failure
            // ends with a bare 400 and next is never called.
            if (remote is null || !System.Net.IPAddress.IsLoopback(remote) || !PrefixPattern().IsMatch(prefix))
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            // Until an admin user exists, the panel is only reachable on the host computer itself.
            var setupMode = context.RequestServices.GetService<AdminPanelSetupMode>();
            // If AdminPanelSetupMode isn't registered, it counts as active setup. The proxied
            // route then stays closed with 403 rather than open.
            if (setupMode is null || await setupMode.IsActiveAsync(context.RequestAborted).ConfigureAwait(false))
            {
                context.Response.StatusCode = StatusCodes.Status403Forbidden;
                context.Response.ContentType = "text/plain; charset=utf-8";
                await context.Response.WriteAsync(
                    "The admin panel isn't open through the website yet: create an admin user first, on the host computer " +
                    "(http://127.0.0.1:8095).",
                    context.RequestAborted).ConfigureAwait(false);
                return;
            }

            // PathBase is applied only after both checks pass, for example "/myserver/arena", so a
            // rejected request never carries the prefix.
            context.Request.PathBase = prefix;
            await next(context).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// The website's per-server slug (3 to 40 letters, digits, underscores or dashes, starting with a
    /// letter or digit), optionally followed by <c>/s9</c> or <c>/arena</c>.
    /// </summary>
    [GeneratedRegex(@"^/[A-Za-z0-9][A-Za-z0-9_-]{2,39}(/s9|/arena)?$")]
    private static partial Regex PrefixPattern();
}
