/*
 * Serves two anonymous website endpoints built from the running game servers. The worlds endpoint
 * returns the world registry's grouped snapshot for the servers, ordered by id. The main endpoint
 * returns 503 until a concrete game server exists. Otherwise it returns the same grouped snapshot
 * plus, for each server, its registry world, its rates from the rate store, and its limits,
 * creatable classes, active maps and active timed events. When no registry is injected, both
 * endpoints build one with no connection string for Season 6.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.GameServer;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Worlds;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENVOLOR.Web.AdminPanel.API;

// The public website's realm data: the grouped world snapshot and each running
// game server's public rates, limits, classes, maps and timed events.

/// <summary>
/// Publishes public, aggregate realm data to the public website.
/// </summary>
/// <param name="servers">The running set of game servers.</param>
[ApiController]
[AllowAnonymous]
[Route("api/website")]
public sealed class WebsiteController(
  IDictionary<int, IGameServer> servers,
  WorldRegistryService worldRegistry = null) : ControllerBase
{
  /// <summary>Returns the grouped public snapshot for the configured and persisted worlds.</summary>
  [HttpGet("worlds")]
  public IActionResult GetWorlds()
  {
    WorldRegistryService registry = worldRegistry
      ?? new WorldRegistryService(connectionString: null, season: WorldSeason.Season6);
    // OfType drops null dictionary values, and the ordering gives the registry a stable server
    // order.
    IGameServer[] gameServers = servers.Values
      .OfType<IGameServer>()
      .OrderBy(static s => s.Id)
      .ToArray();
    IReadOnlyList<WorldPublicSummary> grouped = registry.BuildGroupedSnapshot(gameServers, DateTimeOffset.UtcNow);
    // Response is only reached through HttpContext, so without one the header step is skipped
    // rather than touched.
    if(this.HttpContext is not null)
      this.Response.Headers.CacheControl = "no-store";
    return this.Ok(new { generatedAtUtc = DateTimeOffset.UtcNow, worlds = grouped });
  }

  /// <summary>Returns the running realms with their rates, limits, classes, maps and timed events.</summary>
  [HttpGet]
  public IActionResult Get()
  {
    // Only concrete GameServer instances qualify here, and they are ordered by context id rather
    // than by the interface's Id used in GetWorlds.
    GameServer.GameServer[] gameServers = servers.Values.OfType<GameServer.GameServer>()
      .OrderBy(static server => ((IGameServerContextProvider)server).Context.Id).ToArray();
    if(gameServers.Length is 0)
      return this.StatusCode(503); // unavailable until the game servers are running
    // One timestamp is shared by the snapshot and the response's generatedAtUtc, so the two always
    // agree.
    DateTimeOffset generatedAt = DateTimeOffset.UtcNow;
    WorldRegistryService registry = worldRegistry
      ?? new WorldRegistryService(connectionString: null, season: WorldSeason.Season6);
    IReadOnlyList<WorldPublicSummary> worlds = registry.BuildGroupedSnapshot(gameServers.Cast<IGameServer>(), generatedAt);
    // Maps each server id to its world. If a server id appears under two worlds, the first world
    // in snapshot order wins.
    Dictionary<int, WorldPublicSummary> worldByServerId = worlds
      .SelectMany(static w => w.Servers.Select(s => new { s.Id, World = w }))
      .GroupBy(static x => x.Id)
      .ToDictionary(static g => g.Key, static g => g.First().World);

    if(this.HttpContext is not null)
      this.Response.Headers.CacheControl = "no-store";
    // The servers projection is a deferred Select. It, along with the nested class, map and event
    // queries, runs when the result is serialized, so the rate store is opened once per server at
    // that point.
    return this.Ok(new
    {
      generatedAtUtc = generatedAt,
      worlds,
      servers = gameServers.Select(server =>
      {
        IGameServerContext context = ((IGameServerContextProvider)server).Context;
        RENVOLOR.DataModel.Configuration.GameConfiguration configuration = context.Configuration;
        (float jewelRate, float goldRate) = GameServerRateStore.OpenDefault().GetRates(context.Id);
        // A server missing from every world leaves world null, and the fields below then fall back
        // to the main World 1, season s6, shown as open with no opening date.
        worldByServerId.TryGetValue(context.Id, out WorldPublicSummary world);
        return new
        {
          id = context.Id,
          description = server.Description,
          isVipOnly = GameServerRateStore.IsVipOnly(context),
          pvpEnabled = context.PvpEnabled,
          worldId = world?.WorldId ?? "main",
          worldName = world?.NameEn ?? "World 1",
          worldNameVi = world?.NameVi ?? "Thế giới 1",
          worldSeason = world?.Season ?? "s6",
          seasonBadge = world?.SeasonBadge ?? "S6.3",
          worldOpen = world?.IsOpen ?? true,
          openingDate = world?.OpeningDateUtc,
          openingDateSydney = world?.OpeningDateSydney ?? string.Empty,
          onlinePlayers = context.PlayerCount,
          maximumPlayers = context.ServerConfiguration.MaximumPlayers,
          experienceRate = configuration.ExperienceRate,
          masterExperienceRate = configuration.MasterExperienceRate,
          jewelRate,
          goldRate,
          maximumLevel = configuration.MaximumLevel,
          maximumMasterLevel = configuration.MaximumMasterLevel,
          maximumPartySize = configuration.MaximumPartySize,
          maximumCharactersPerAccount = configuration.MaximumCharactersPerAccount,
          characterClasses = configuration.CharacterClasses
            .Where(static item => item.IsActive && item.CanGetCreated)
            .Select(static item => new
            {
              number = item.Number,
              name = item.Name.Value,
              creationLevel = item.LevelRequirementByCreation
            }),
          maps = context.ServerConfiguration.Maps
            .Where(static item => item.IsActive)
            .Select(static item => new { number = item.Number, name = item.Name.Value, expRate = item.ExpMultiplier }),
          timedEvents = configuration.MiniGameDefinitions
            .Where(static item => item.IsActive)
            .Select(static item => new
            {
              type = item.Type.ToString(),
              name = new
              {
                en = EventTypeName(item.Type.ToString(), "en"),
                vi = EventTypeName(item.Type.ToString(), "vi"),
              },
              subEventName = item.Name.Value,
              subEventDescription = item.Description.Value,
              gameLevel = item.GameLevel,
              minimumLevel = item.MinimumCharacterLevel,
              maximumLevel = item.MaximumCharacterLevel,
              durationSeconds = item.GameDuration.TotalSeconds,
              maximumPlayers = item.MaximumPlayerCount,
              entranceFee = item.EntranceFee,
            })
        };
      })
    });
  }

  // The public event names come from the game's own resources when they read
  // like a name; otherwise the event type stands in.
  private static string EventTypeName(string type, string language)
  {
    // The key is the event type plus "StartPlugIn_Name", so a type X looks up "XStartPlugIn_Name"
    // in the en or vi culture.
    string name = RENVOLOR.GameLogic.Properties.PlugInResources.ResourceManager.GetString(
      type + "StartPlugIn_Name", System.Globalization.CultureInfo.GetCultureInfo(language));
    // A missing or blank string, or a string ending in "PlugIn", is treated as not a real name,
    // and the raw type text is returned in its place.
    return !string.IsNullOrWhiteSpace(name) && !name.EndsWith("PlugIn", StringComparison.Ordinal)
      ? name
      : type;
  }
}
