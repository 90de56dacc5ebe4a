using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.Community;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RENVOLOR.Web.AdminPanel.API;

// The public community board used by the website: the engine's public
// snapshot as one JSON document, with the catalogue's real item names added.

/// <summary>Publishes the community board to the website.</summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/community")]
public sealed class WebsiteCommunityController(
  IPersistenceContextProvider persistence,
  IDataSource<GameConfiguration> gameConfigurationSource,
  ILogger<WebsiteCommunityController> logger) : ControllerBase
{
  [HttpGet]
  public async Task<IActionResult> GetAsync()
  {
    this.Response.Headers.CacheControl = "no-store";
    CancellationToken cancellationToken = this.HttpContext.RequestAborted;
    CommunityConfiguration configuration = await PlugInSettings.ReadActiveAsync(
      persistence, typeof(CommunityPlugIn), () => new CommunityConfiguration(), cancellationToken).ConfigureAwait(false);
    // Without settings, a fixed disabled document is returned.
    if(configuration is null)
      return this.Content("{\"v\":1,\"enabled\":false}", "application/json");
    // Real item names for the site, keyed by item group and number. If the
    // catalogue read fails, no names are passed on.
    Func<short, short, string> itemName = null;
    try
    {
      GameConfiguration game = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
      // Items that share a group and number keep the first name, so ToDictionary can't fail on a
      // duplicate key.
      Dictionary<(byte Group, short Number), string> items = game.Items
        .GroupBy(i => (i.Group, i.Number))
        .ToDictionary(g => g.Key, g => g.First().Name.ValueInNeutralLanguage);
      // An unknown item gives null.
      itemName = (group, number) => items.TryGetValue(((byte)group, number), out string name) ? name : null;
    }
    catch(Exception ex)
    {
      // This is logged at debug level only. The board is still served, just without item names.
      logger.LogDebug(ex, "The item names for the website's community section weren't read.");
    }
    // Nothing is cached here. Every request opens the store and builds a fresh engine.
    CommunityEngine engine = new(configuration, CommunityStore.Open(configuration.FileName));
    return this.Content(CommunityStateWriter.WritePublic(engine, DateTime.UtcNow, itemName), "application/json");
  }
}
