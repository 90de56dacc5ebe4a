/*
 * Serves an anonymous class guide for one game server, gated by the ClassGuideEnabled setting of
 * the active WebsitePlugIn. It takes a bounded, id-ordered snapshot of servers that expose a game
 * context, then picks the requested server or the first one. It resolves the class from that
 * server's configuration and builds its detail through WebsiteClassGuideProjection, caching the
 * detail briefly per server and class. Every enabled response lists the servers and classes next
 * to the selected detail.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging.Abstractions;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Bounded projection of class growth data.</summary>
[ApiController]
[Route("api/website/class-guide")]
[AllowAnonymous]
public sealed class WebsiteClassGuideController : ControllerBase
{
    /// <summary>
    /// Caps how many servers appear in the snapshot and can be selected.
    /// </summary>
    private const int MaximumServers = 32;
    private readonly IDictionary<int, IGameServer> servers;
    private readonly IPersistenceContextProvider _persistence;
    private readonly IMemoryCache cache;

    /// <summary>Initializes a new instance of the <see cref="WebsiteClassGuideController" /> class.</summary>
    public WebsiteClassGuideController(IDictionary<int, IGameServer> servers, IPersistenceContextProvider persistence, IMemoryCache cache)
    {
        this.servers = servers;
        this._persistence = persistence;
        this.cache = cache;
    }

    /// <summary>Gets a server's class guide. Omitting classId returns the first creatable active class.</summary>
    [HttpGet]
    public async ValueTask<IActionResult> GetAsync(int? serverId = null, int? classId = null)
    {
        Response.Headers.CacheControl = "no-store";
        var configuration = await PlugInSettings.ReadActiveAsync(
            this._persistence,
            typeof(WebsitePlugIn),
            static () => new WebsiteConfiguration(),
            HttpContext.RequestAborted).ConfigureAwait(false);
        // A missing active configuration and a disabled guide both return 200 with enabled set to
        // false.
        if (configuration is null || !configuration.ClassGuideEnabled) return Ok(new { enabled = false });
        // Only servers that expose a game context qualify. Ordering by id makes snapshot[0] the
        // lowest id, and a server outside the 32 lowest ids is not found.
        var snapshot = this.servers.Values.Where(static server => server is IGameServerContextProvider).OrderBy(static server => server.Id).Take(MaximumServers).ToArray();
        // With no qualifying server there is nothing to describe, so the endpoint reports 503.
        if (snapshot.Length == 0) return StatusCode(StatusCodes.Status503ServiceUnavailable);
        var requestedServerId = serverId ?? snapshot[0].Id;
        // A serverId that is not in the bounded snapshot yields 404.
        if (snapshot.FirstOrDefault(server => server.Id == requestedServerId) is not IGameServerContextProvider provider)
            return NotFound();
        var world = provider.Context.Configuration;
        var classes = WebsiteClassGuideProjection.AvailableClasses(world);
        // With no classId, the first creatable class in number order is chosen, falling back to
        // the first class of any kind. With a classId, only an exact number match counts.
        var selected = classId is null
            ? classes.FirstOrDefault(static item => item.CanGetCreated) ?? classes.FirstOrDefault()
            : classes.FirstOrDefault(item => item.Number == classId.GetValueOrDefault());
        // Only an explicit, unmatched classId gives 404. An empty class list with no classId still
        // returns 200 with selectedClass null.
        if (selected is null && classId is not null) return NotFound();
        // The key combines the server context id and the class number, and the 15-second absolute
        // expiry bounds how long a configuration change can stay hidden.
        var body = selected is null ? null : this.cache.GetOrCreate(
            ("WebsiteClassGuideController", provider.Context.Id, selected.Number),
            entry =>
            {
                entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(15);
                return WebsiteClassGuideProjection.Build(world, selected);
            });
        return Ok(new
        {
            enabled = true,
            serverId = provider.Context.Id,
            servers = snapshot.Select(static server => new
            {
                id = server.Id,
                description = WebsiteClassGuideProjection.LimitText(server.Description),
            }).ToArray(),
            classes = classes.Select(WebsiteClassGuideProjection.Class).ToArray(),
            selectedClass = body,
        });
    }
}
