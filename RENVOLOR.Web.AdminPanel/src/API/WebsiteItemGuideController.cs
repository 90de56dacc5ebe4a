/*
 * Serves one game server's item guide to anonymous callers. It checks the query ranges, reads the
 * active website plug-in settings, and keeps only servers that expose a game context, sorted by
 * id. It then picks the requested server, or the first one, and builds or reuses that server's
 * catalogue. The response holds the catalogue's Read result and the list of selectable servers.
 */
using System.Runtime.CompilerServices;

using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.ItemDefinitions;
using RENVOLOR.GameLogic.PlayerActions.Items;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Server-scoped Item Guide payload used by the anonymous homepage UI.
/// The catalogue of each server is cached for 15 seconds.
/// </summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/item-guide")]
public sealed class WebsiteItemGuideController : ControllerBase
{
    /// <summary>
    /// Only the first 32 context-providing servers by id are listed or selectable; asking for any
    /// server past that cut gets 404.
    /// </summary>
    private const int MaximumServers = 32;

    private readonly IDictionary<int, IGameServer> servers;
    private readonly IPersistenceContextProvider persistence;
    private readonly IMemoryCache cache;

    public WebsiteItemGuideController(
        IDictionary<int, IGameServer> servers,
        IPersistenceContextProvider persistence,
        IMemoryCache cache)
    {
        this.servers = servers;
        this.persistence = persistence;
        this.cache = cache;
    }

    [HttpGet]
    public async ValueTask<IActionResult> GetAsync(
        int? serverId = null,
        int? group = null,
        int page = 1,
        int? number = null,
        int mixPage = 1,
        int? mixIndex = null)
    {
        Response.Headers.CacheControl = "no-store";

        // Null values pass these checks. Group must fit in a byte (0–255), number must be 0 to
        // 32767, mixIndex must not be negative, and both page values start at 1. For example,
        // group=300 or page=0 returns 400.
        if ((group is < byte.MinValue or > byte.MaxValue)
            || (number is < 0 or > short.MaxValue)
            || mixIndex is < 0
            || page < 1
            || mixPage < 1)
        {
            return BadRequest();
        }

        var configuration = await PlugInSettings.ReadActiveAsync(
                persistence,
                typeof(WebsitePlugIn),
                () => new WebsiteConfiguration(),
                HttpContext.RequestAborted).ConfigureAwait(false);

        // A missing configuration or a disabled guide returns 200 with enabled=false, not an error
        // status.
        if (configuration is null || !configuration.ItemGuideEnabled)
        {
            return Ok(new
            {
                enabled = false
            });
        }

        // Servers without IGameServerContextProvider are dropped because the catalogue is built
        // from their context.
        var availableServers = servers.Values
            .Where(static server => server is IGameServerContextProvider)
            .OrderBy(static server => server.Id)
            .Take(MaximumServers)
            .ToArray();

        if (availableServers.Length == 0)
        {
            return StatusCode(StatusCodes.Status503ServiceUnavailable);
        }

        // With no serverId, the lowest-id server is used. An unknown id makes FirstOrDefault
        // return null, which fails the pattern check below and returns 404.
        var selectedId = serverId ?? availableServers[0].Id;
        var server = availableServers.FirstOrDefault(candidate => candidate.Id == selectedId);

        if (server is not IGameServerContextProvider provider)
        {
            return NotFound();
        }

        var context = provider.Context;
        // The tuple key gives each server its own cache entry. The factory runs only on a miss, so
        // changes to maps, configuration or plug-ins appear after the entry expires. The item-box
        // flag is true when any active drop plug-in is an ItemBoxDroppedPlugIn.
        var catalogue = cache.GetOrCreate(
            (nameof(WebsiteItemGuideController), server.Id),
            entry =>
            {
                entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(15);

                return new WebsiteItemGuideCatalogue(
                    context.Configuration,
                    context.ServerConfiguration.Maps,
                    context.PlugInManager.GetActivePlugInsOf<IItemDropPlugIn>()
                        .Any(static plugin => plugin is ItemBoxDroppedPlugIn));
            });

        object? result = catalogue!.Read(group, page, number, mixPage, mixIndex);

        return result is null
            ? NotFound()
            : Ok(new
            {
                enabled = true,
                serverId = server.Id,
                servers = availableServers
                    .Select(item => new
                    {
                        id = item.Id,
                        name = WebsiteItemGuideCatalogue.Text(item.Description)
                    })
                    .ToArray(),
                result
            });
    }
}
