/*
 * Serves the Arena leaderboard to the website as JSON, with caching turned off. Outside the Arena
 * season it returns only an enabled flag set to false. During the season it reads the plug-in
 * settings, or defaults, opens the store they name and adds "enabled":true to the start of the
 * leaderboard object.
 */
using System.Threading.Tasks;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>The Arena's leaderboard for the website, open without a login.</summary>
[Route("api/website/arena")]
[AllowAnonymous]
public sealed class WebsiteArenaController : Controller
{
    private IPersistenceContextProvider contextProvider;

    public WebsiteArenaController(IPersistenceContextProvider contextProvider)
    {
        this.contextProvider = contextProvider;
    }

    [HttpGet]
    public async Task<IActionResult> GetAsync()
    {
        // no-store keeps browsers and proxies from serving an old board.
        Response.Headers.CacheControl = "no-store";

        // Outside the Arena season the board is reported as off rather than as an error.
        if (!RenvolorSeasonInstance.IsArena)
        {
            return Content("{\"enabled\":false}", "application/json");
        }

        // Missing settings fall back to defaults, so the board is still read from the default
        // store file.
        ArenaConfiguration configuration = await PlugInSettings
            .ReadActiveAsync(this.contextProvider, typeof(ArenaPlugIn),
                () => new ArenaConfiguration(), this.HttpContext.RequestAborted)
            .ConfigureAwait(false) ?? new ArenaConfiguration();

        string board = ArenaDuels.LeaderboardJson(ArenaStore.Open(configuration.FileName));

        // Drops the board's first character, its opening brace, and puts the enabled flag in its
        // place, so {...} becomes {"enabled":true,...}.
        return Content("{\"enabled\":true," + board.Substring(1), "application/json");
    }
}
