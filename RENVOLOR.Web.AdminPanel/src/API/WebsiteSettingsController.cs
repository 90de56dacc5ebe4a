/*
 * Serves anonymous JSON endpoints built from active plug-in settings. The public endpoint merges
 * website, game-name and VIP settings with a resolved time zone id. The host endpoint also returns
 * the admin path, but answers only loopback callers whose request IsThroughWebsite does not flag.
 * Missing website or game-name settings fall back to freshly constructed default configurations.
 */
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Anonymous browser settings for the current server.</summary>
[Route("api/website/settings")]
[AllowAnonymous]
public class WebsiteSettingsController : Controller
{
    private readonly IPersistenceContextProvider _contextProvider;
    /// <summary>
    /// Optional. When absent, PublicAsync uses HostSettings.CurrentTimeZone instead of the stored
    /// time zone id.
    /// </summary>
    private readonly IHostSettingsService? _hostSettings;

    public WebsiteSettingsController(IPersistenceContextProvider contextProvider, IHostSettingsService? hostSettings = null)
    {
        _contextProvider = contextProvider;
        _hostSettings = hostSettings;
    }

    [HttpGet("public")]
        public async Task<IActionResult> PublicAsync()
        {
            // no-cache lets browsers keep the response but makes them revalidate it, so settings
            // changes show up.
            Response.Headers.CacheControl = "no-cache";
            var config = await ReadAsync().ConfigureAwait(false);
            var brand = await PlugInSettings
                .ReadActiveAsync<GameNameConfiguration>(_contextProvider, typeof(GameNamePlugIn), HttpContext.RequestAborted)
                .ConfigureAwait(false) ?? new GameNameConfiguration();
            // No active VIP settings gives null, which is reported as VipEnabled false.
            var vip = await PlugInSettings.ReadActiveAsync<VipConfiguration>(_contextProvider, typeof(VipPlugIn), HttpContext.RequestAborted).ConfigureAwait(false);
            var timeZoneId = (_hostSettings is null
                ? HostSettings.CurrentTimeZone()
                : HostSettings.ResolveTimeZone(_hostSettings.Load().TimeZoneId)).Id;
            // The client id is trimmed, and the theme is sent as its lower-cased enum name.
            return Json(new {
                GoogleClientId = config.GoogleClientId.Trim(), Theme = config.Theme.ToString().ToLowerInvariant(), config.RequireWebsiteLogin,
                Brand = WebsiteBrand.FromConfiguration(brand), VipEnabled = vip?.Enabled == true, TimeZoneId = timeZoneId
            });
        }

        [HttpGet("host")]
        public async Task<IActionResult> HostAsync()
        {
            // Any other caller gets 404 rather than 403, so the endpoint looks absent.
            if (WebsitePrefixMiddleware.IsThroughWebsite(Request)
                || HttpContext.Connection.RemoteIpAddress is not { } address || !System.Net.IPAddress.IsLoopback(address))
            {
                return NotFound();
            }
            // no-store keeps the admin path out of any cache.
            Response.Headers.CacheControl = "no-store";
            var config = await ReadAsync().ConfigureAwait(false);
            return Json(new { AdminPath = config.AdminPath.Trim(), GoogleClientId = config.GoogleClientId.Trim(), config.RequireWebsiteLogin });
        }

        /// <summary>
        /// Shared by both endpoints, and cancelled with the request.
        /// </summary>
        private async Task<WebsiteConfiguration> ReadAsync()
        {
            return await PlugInSettings
                    .ReadActiveAsync<WebsiteConfiguration>(_contextProvider, typeof(WebsitePlugIn), HttpContext.RequestAborted)
                    .ConfigureAwait(false)
                ?? new WebsiteConfiguration();
        }
}
