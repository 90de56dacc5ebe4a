/*
 * Returns the public Catchup CAP state as JSON to anonymous callers. Each request reads the active
 * CatchupCapPlugIn settings, opens the store file they name, wraps it in an engine, and writes a
 * public snapshot at the current UTC time. No state is kept between requests.
 */
using RENVOLOR.GameLogic.PlugIns.CatchupCap;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Public, read-only Catchup CAP projection for the website.</summary>
[ApiController]
[Route("api/website/catchup")]
[AllowAnonymous]
public sealed class WebsiteCatchupController : ControllerBase
{
    private readonly IPersistenceContextProvider _persistence;

    /// <summary>Initializes a new instance of the <see cref="WebsiteCatchupController" /> class.</summary>
    public WebsiteCatchupController(IPersistenceContextProvider persistence) => this._persistence = persistence;

    /// <summary>Returns the public Catchup CAP state.</summary>
    [HttpGet]
    public async Task<IActionResult> GetAsync()
    {
        // Prevents clients and proxies from caching a state that changes over time.
        Response.Headers.CacheControl = "no-store";
        var cancellationToken = HttpContext.RequestAborted;
        var configuration = await PlugInSettings.ReadActiveAsync(
            this._persistence,
            typeof(CatchupCapPlugIn),
            static () => new CatchupCapConfiguration(),
            cancellationToken).ConfigureAwait(false);
        // When no active configuration is returned, the response is a fixed version-1 document
        // reporting the feature as disabled.
        if (configuration is null) return Content("{\"v\":1,\"enabled\":false}", "application/json");
        var store = CatchupCapStore.Open(configuration.FileName);
        var engine = new CatchupCapEngine(configuration, store, true);
        // The snapshot is computed against the current UTC time.
        var snapshot = CatchupCapStateWriter.WritePublic(engine, DateTime.UtcNow);
        return Content(snapshot, "application/json");
    }
}
