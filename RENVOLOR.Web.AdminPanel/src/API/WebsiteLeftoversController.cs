using RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;
using RENVOLOR.GameLogic.PlugIns.SeasonPlan;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Public read-only view of today's Leftovers stock. Deliberately anonymous and deliberately
/// read-only. A disabled plug-in answers <c>enabled:false</c>, so the page fails safe and simply
/// hides its chips.
/// </summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/leftovers")]
public sealed class WebsiteLeftoversController : ControllerBase
{
    private readonly IPersistenceContextProvider persistenceContextProvider;

    public WebsiteLeftoversController(IPersistenceContextProvider persistence)
    {
        persistenceContextProvider = persistence;
    }

    [HttpGet]
    public async Task<IActionResult> GetAsync()
    {
        // The daily cap can move, so the answer must not be cached.
        Response.Headers.CacheControl = "no-store";

        var cancellationToken = HttpContext.RequestAborted;
        var cfg = await PlugInSettings.ReadActiveAsync<CombiningLeftoversConfiguration>(
            persistenceContextProvider, typeof(CombiningLeftoversPlugIn), () => new CombiningLeftoversConfiguration(), cancellationToken).ConfigureAwait(false);

        // A missing configuration means the plug-in is inactive, and the page hides its chips.
        if (cfg is null)
            return Content("{\"v\":1,\"enabled\":false}", "application/json");

        // The daily cap comes from the Season Plan; a cap of 0 or less means uncapped.
        var plan = await PlugInSettings.ReadActiveAsync<RENVOLOR.GameLogic.PlugIns.SeasonPlan.SeasonPlanConfiguration>(
            persistenceContextProvider, typeof(SeasonPlanPlugIn), cancellationToken).ConfigureAwait(false);
        // The cap is taken for the current UTC time.
        var cap = SeasonPlanEngine.CapFor(plan, DateTime.UtcNow);

        // Each request opens the store named in the configuration and builds its own engine.
        var context = new CombiningLeftoversEngine(cfg, CombiningLeftoversStore.Open(cfg.FileName), true);
        // A cap of 0 or less is passed as null, meaning uncapped, for example 0 becomes null.
        return Content(CombiningLeftoversStateWriter.WritePublic(context, cap > 0 ? cap : null), "application/json");
    }
}
