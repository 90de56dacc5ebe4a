/*
 * Builds the public website's event guide for one running game server. The request is gated by the
 * website plug-in's EventGuideEnabled flag. Running servers are those exposing a game context.
 * They are ordered by Id, capped, and the requested one is picked, or the lowest Id when none is
 * requested. A timetable snapshot is collected from that context and projected for the website.
 * The projection is cached per context for 15 seconds, while the server list in the reply is
 * rebuilt on every request.
 */
namespace RENVOLOR.Web.AdminPanel.API;

using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.Timetable;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TimetablePlugIn = RENVOLOR.GameLogic.PlugIns.Timetable.TimetablePlugIn;

[ApiController]
[AllowAnonymous]
[Route("api/website/event-guide")]
public sealed class WebsiteEventGuideController : ControllerBase
{
    /// <summary>
    /// Upper bound on how many servers are listed and selectable.
    /// </summary>
    private const int MaximumServers = 32;

    private readonly IDictionary<int, IGameServer> servers;
    private readonly IPersistenceContextProvider persistence;
    private readonly IMemoryCache cache;
    private readonly TimeProvider clock;

    public WebsiteEventGuideController(IDictionary<int, IGameServer> servers, IPersistenceContextProvider persistence, IMemoryCache cache, TimeProvider clock)
    {
        this.servers = servers;
        this.persistence = persistence;
        this.cache = cache;
        this.clock = clock;
    }

    [HttpGet]
    public async ValueTask<IActionResult> GetAsync(int? serverId = null)
    {
        this.Response.Headers.CacheControl = "no-store";
        var cancellationToken = this.HttpContext.RequestAborted;
        var configuration = await PlugInSettings.ReadActiveAsync<WebsiteConfiguration>(
            this.persistence,
            typeof(WebsitePlugIn),
            () => new WebsiteConfiguration(),
            cancellationToken).ConfigureAwait(false);

        if (configuration is null || !configuration.EventGuideEnabled)
        {
            return this.Ok(new { enabled = false });
        }

        // Only servers that implement IGameServerContextProvider count as running. Ordering by Id
        // makes running[0] the lowest Id, which is both the default selection and the reference
        // server passed to the collector.
        var running = this.servers.Values
            .Where(server => server is IGameServerContextProvider)
            .OrderBy(server => server.Id)
            .Take(MaximumServers)
            .ToArray();

        if (running.Length is 0)
        {
            return this.StatusCode(StatusCodes.Status503ServiceUnavailable);
        }

        // A serverId missing from the running list yields null here, which leads to 404 below.
        var server = serverId is { } id
            ? running.FirstOrDefault(candidate => candidate.Id == id)
            : running[0];

        if (server is not IGameServerContextProvider provider)
        {
            return this.NotFound();
        }

        var context = provider.Context;
        // The key pairs this controller's name with the context Id, so all requests for one server
        // within 15 seconds share a single projection.
        var projection = await this.cache.GetOrCreateAsync<object>(
            (nameof(WebsiteEventGuideController), context.Id),
            async entry =>
            {
                entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(15);
                var timetableConfiguration =
                    await PlugInSettings.ReadActiveAsync<TimetableConfiguration>(this.persistence, typeof(TimetablePlugIn), cancellationToken).ConfigureAwait(false)
                    ?? new TimetableConfiguration();

                // One instant is taken so that collection and snapshot building agree on "now".
                var instant = this.clock.GetUtcNow().UtcDateTime;
                // Both the selected context's Id and the lowest-Id running server's context Id are
                // passed.
                var items = TimetableSourceCollector.CollectFromContext(
                    context,
                    timetableConfiguration,
                    instant,
                    context.Id,
                    ((IGameServerContextProvider)running[0]).Context.Id);

                // Built with an empty winner list and null as the last argument.
                var snapshot = TimetableEngine.BuildSnapshot(
                    timetableConfiguration,
                    true,
                    instant,
                    items,
                    Array.Empty<FindGmWinnerEntry>(),
                    null);

                return WebsiteEventGuideProjection.Build(context.Configuration, context.ServerConfiguration.Maps, snapshot, items);
            }).ConfigureAwait(false);

        return this.Ok(new
        {
            enabled = true,
            selectedServerId = context.Id,
            servers = running.Select(candidate => new { id = candidate.Id, description = WebsiteEventGuideProjection.Text(candidate.Description) }).ToArray(),
            snapshot = projection
        });
    }
}
