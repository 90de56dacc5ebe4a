/*
 * Serves the season plan's public state to the website as uncached JSON, building an engine from
 * the active plug-in settings and the store file they name.
 */
using RENVOLOR.GameLogic.PlugIns.SeasonPlan;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

[ApiController][AllowAnonymous][Route("api/website/season-plan")]
public sealed class WebsiteSeasonPlanController(IPersistenceContextProvider persistence) : ControllerBase
{ private readonly IPersistenceContextProvider persistenceContextProvider = persistence;
/// <summary>
/// With no active configuration the answer is {"v":1,"enabled":false} rather than an error;
/// otherwise the state is written against DateTime.UtcNow, so each request reflects the current
/// time.
/// </summary>
[HttpGet] public async Task<IActionResult> GetAsync() { Response.Headers.CacheControl = "no-store"; var configuration = await PlugInSettings.ReadActiveAsync(persistenceContextProvider, typeof(SeasonPlanPlugIn), () => new SeasonPlanConfiguration(), HttpContext.RequestAborted).ConfigureAwait(false); if (configuration is null) return Content("{\"v\":1,\"enabled\":false}", "application/json"); var engine = new SeasonPlanEngine(configuration, SeasonPlanStore.Open(configuration.FileName), true); return Content(SeasonPlanStateWriter.WritePublic(engine, DateTime.UtcNow), "application/json"); } }
