/*
 * Serves the public world-bosses board as JSON on an anonymous GET. It reads the active plugin
 * settings and builds item and map name lookups from the game configuration. It then passes a new
 * engine over the board's store file to the public writer.
 */
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The public world-bosses board for the website. Anonymous, like the site's leaderboards.
/// </summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/world-bosses")]
public sealed class WebsiteWorldBossesController(
    IPersistenceContextProvider persistence,
    IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> gameConfigurationSource,
    ILogger<WebsiteWorldBossesController> logger) : ControllerBase
{
    [HttpGet]
    public async Task<IActionResult> GetAsync()
    {
        Response.Headers.CacheControl = "no-store";
        var cancellationToken = HttpContext.RequestAborted;

        // A stopped board reads as no board, never as a board with every section empty.
        var configuration = await PlugInSettings.ReadActiveAsync(persistence, typeof(WorldBossesPlugIn),
            () => new WorldBossesConfiguration(), cancellationToken).ConfigureAwait(false);

        // A stopped plugin gets a fixed body with an empty boss list and off set to true.
        if (configuration is null)
            return Content("{\"bosses\":[],\"off\":true}", "application/json");

        // A failed name read leaves the names out, never the board.
        Func<short, short, string?>? itemName = null;
        Func<short, string?>? mapName = null;

        try
        {
            var source = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
            // Where several items share a group and number, the first name wins. The lookup below
            // casts the short group to byte to match this key.
            var items = source.Items.GroupBy(i => (i.Group, i.Number)).ToDictionary(g => g.Key, g => g.First().Name.ValueInNeutralLanguage);
            itemName = (group, number) => items.TryGetValue(((byte)group, number), out var name) ? name : null;

            var maps = source.Maps.GroupBy(m => m.Number).ToDictionary(g => g.Key, g => g.First().Name.ValueInNeutralLanguage);
            mapName = number => maps.TryGetValue(number, out var name) ? name : null;
        }
        catch (Exception ex)
        {
            // A failure here keeps any lookup already assigned; for example, if the map read
            // fails, item names stay and only map names are left out.
            logger.LogDebug(ex, "The item and map names for the website's world bosses weren't read.");
        }

        // The engine and its store are opened fresh on each request, from the configured file
        // name.
        var engine = new WorldBossEngine(configuration, WorldBossStore.Open(configuration.FileName));

        return Content(WorldBossBoardWriter.WritePublic(engine, DateTime.UtcNow, mapName, itemName), "application/json");
    }
}
