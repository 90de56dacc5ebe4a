/*
 * Serves the public Top Races snapshot as JSON. When no active configuration is read, it answers a
 * minimal disabled document. Otherwise it opens the race store named in the configuration and
 * writes the public state, with item names attached when the game configuration loads.
 */
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.TopRaces;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>The Top Races state file for the in-game website. Anonymous, like the other public snapshots.</summary>
[ApiController, AllowAnonymous, Route("api/website/top-races")]
public sealed class WebsiteTopRacesController(
    IPersistenceContextProvider persistence,
    IDataSource<DataModel.Configuration.GameConfiguration> gameConfigurationSource,
    Microsoft.Extensions.Logging.ILogger<WebsiteTopRacesController> logger) : ControllerBase
{
    [HttpGet]
    public async Task<IActionResult> GetAsync()
    {
        this.Response.Headers.CacheControl = "no-store";
        var cancellationToken = this.HttpContext.RequestAborted;

        // A null configuration is answered with the disabled document below.
        var configuration = await PlugInSettings.ReadActiveAsync(persistence, typeof(TopRacesPlugIn), () => new TopRacesConfiguration(), cancellationToken);

        if (configuration is null)
        {
            return this.Content("{\"v\":1,\"enabled\":false}", "application/json");
        }

        var engine = new TopRaceEngine(configuration, TopRaceStore.Open(configuration.FileName));

        // The item names are optional: when the configuration can't be read the snapshot still goes out, carrying the numbers.
        Func<short, short, string?>? itemName = null;

        try
        {
            var gameConfiguration = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken);

            // Grouping by (Group, Number) first keeps ToDictionary from throwing on duplicate item
            // definitions; the first item's neutral-language name wins.
            var items = gameConfiguration.Items
                .GroupBy(i => (i.Group, i.Number))
                .ToDictionary(g => g.Key, g => g.First().Name.ValueInNeutralLanguage);

            // The group is cast to byte to match the key type, and unknown items resolve to null.
            itemName = (group, number) => items.TryGetValue(((byte)group, number), out var name) ? name : null;
        }
        catch (Exception exception)
        {
            // On failure itemName stays null and the writer receives no name resolver.
            logger.LogDebug(exception, "The item names for the website's top races weren't read.");
        }

        return this.Content(TopRaceStateWriter.WritePublic(engine, DateTime.UtcNow, itemName), "application/json");
    }
}
