/*
 * Redirects an administrator's browser from an iframe on the same machine to the console page on a
 * port set by environment variable. A chain of checks answers 403 on the first failure.
 */
using System.Globalization;
using System.Net;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API
{
    [Authorize(Roles = "Administrator")]
    public sealed class LauncherConsoleController : Controller
    {
        private static readonly string[] ForwardedHeaders =
        {
            "X-RENVOLOR-Website-Prefix", "X-Forwarded-For", "X-Forwarded-Host",
            "X-Forwarded-Proto", "Forwarded", "X-Real-IP", "CF-Connecting-IP",
            "True-Client-IP", "Via",
        };

        [HttpGet("server-control/console-frame")]
        public IActionResult Open()
        {
            // A null remote address fails the pattern and is refused like any non-loopback caller.
            if (HttpContext.Connection.RemoteIpAddress is not { } remote || !IPAddress.IsLoopback(remote))
                return StatusCode(StatusCodes.Status403Forbidden);
            // A request relayed by a local proxy still arrives from loopback, so the mere presence
            // of any of these headers, even empty, is refused.
            if (ForwardedHeaders.Any(Request.Headers.ContainsKey))
                return StatusCode(StatusCodes.Status403Forbidden);
            // A missing header compares unequal to "iframe", so plain navigation is refused.
            if (Request.Headers["Sec-Fetch-Dest"] != "iframe")
                return StatusCode(StatusCodes.Status403Forbidden);
            // With Host localhost:8080 and scheme http the origin passes; an https request or an
            // external host name is refused.
            if (!Uri.TryCreate($"{Request.Scheme}://{Request.Host}", UriKind.Absolute, out Uri? origin) ||
                !origin.IsLoopback || origin.Scheme != Uri.UriSchemeHttp)
                return StatusCode(StatusCodes.Status403Forbidden);
            // An unset variable fails TryParse, so the console stays closed without a valid port.
            if (!int.TryParse(Environment.GetEnvironmentVariable("RENVOLOR_LAUNCHER_WEB_PORT"), out int webPort) || webPort is < 1 or > 65535)
                return StatusCode(StatusCodes.Status403Forbidden);

            var token = Environment.GetEnvironmentVariable("RENVOLOR_HOST_SETUP_TOKEN");
            var target = new UriBuilder(Uri.UriSchemeHttp, origin.Host, webPort, "/control/console")
            { Query = "lang=" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, Fragment = string.IsNullOrEmpty(token) ? string.Empty : "host=" + token };
            // The redirect can carry the token, so it must not be cached.
            Response.Headers.CacheControl = "no-store";
            return Redirect(target.Uri.AbsoluteUri);
        }
    }
}
