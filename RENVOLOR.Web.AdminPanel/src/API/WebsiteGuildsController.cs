/*
 * Serves the guild ladder to a website anonymously as JSON, built from the guild plug-in's active
 * settings and its store file, and reports "disabled" when those settings are absent. Before
 * writing, it gathers the ids of the first 60 guilds plus the top 20 of the ladder. It looks up
 * which of them have persistent names and counts the members of each one it finds. It also builds
 * an item-name lookup from the game configuration. Both lookups are optional: a failure is logged
 * at debug level, and the writer gets null, or whatever was filled before the exception.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.PlugIns.Guilds;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Guilds on the website: an open guild ladder, with the member count of each guild.
/// </summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/guilds")]
public sealed class WebsiteGuildsController : ControllerBase
{
    private readonly IPersistenceContextProvider persistence;
    private readonly IDataSource<GameConfiguration> gameConfigurationSource;

    private const int PublicLadderSize = 20;
    private const int PublicMaintainableLadderSize = 60;
    private readonly ILogger<WebsiteGuildsController> logger;

    public WebsiteGuildsController(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> gameConfigurationSource,
        ILogger<WebsiteGuildsController> logger)
    {
        this.persistence = persistence;
        this.gameConfigurationSource = gameConfigurationSource;
        this.logger = logger;
    }

    [HttpGet]
    public async Task<IActionResult> GetAsync()
    {
        Response.Headers.CacheControl = "no-store";
        var cancellationToken = HttpContext.RequestAborted;

        var settings = await PlugInSettings.ReadActiveAsync(
            this.persistence,
            typeof(GuildsPlugIn),
            () => new GuildsConfiguration(),
            cancellationToken).ConfigureAwait(false);
        if (settings is null)
        {
            return Content("{\"v\":1,\"enabled\":false}", "application/json");
        }

        var engine = new GuildEngine(settings, GuildStore.Open(settings.FileName));
        var now = DateTime.UtcNow;
        // Stays null if the lookup fails before the dictionary is created. It can be left partly
        // filled when a member query throws midway.
        Dictionary<Guid, int>? existing = null;
        try
        {
            // Ids taken, in AllGuilds order, from the same timestamp as the ladder, so both lists
            // use one clock reading.
            var maintainable = engine.AllGuilds(now).Take(PublicMaintainableLadderSize).Select(g => g.GuildId);
            // Union drops duplicates: 60 plus 20 ids give at most 80, and fewer when ladder guilds
            // are among the first 60.
            var ids = maintainable.Union(engine.Ladder(now, PublicLadderSize).Select(e => e.GuildId)).ToList();
            using (var guilds = this.persistence.CreateNewGuildContext())
            {
                var names = await guilds.GetPersistentGuildNamesAsync(ids).ConfigureAwait(false);
                existing = new Dictionary<Guid, int>();
                foreach (var id in names.Keys)
                {
                    // Only guilds that returned a persistent name are counted, with one member
                    // query each, one after another.
                    existing[id] = (await guilds.GetMemberNamesAsync(id).ConfigureAwait(false)).Count;
                }
            }
        }
        catch (Exception exception)
        {
            this.logger.LogDebug(exception, "The guilds and their members for the website weren't read.");
        }

        Func<short, short, string?>? itemName = null;
        try
        {
            var configuration = await this.gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
            // Grouping by (group, number) keeps the first name for duplicate items; ToDictionary
            // would otherwise throw on a repeated key.
            var items = configuration.Items
                .GroupBy(i => (i.Group, i.Number))
                .ToDictionary(g => g.Key, g => g.First().Name.ValueInNeutralLanguage);
            // The short group is cast to byte to match the dictionary key; an unknown item gives
            // null.
            itemName = (group, number) => items.TryGetValue(((byte)group, number), out var name) ? name : null;
        }
        catch (Exception exception)
        {
            this.logger.LogDebug(exception, "The item names for the website's guilds weren't read.");
        }

        return Content(GuildStateWriter.WritePublic(engine, now, existing, itemName), "application/json");
    }
}
