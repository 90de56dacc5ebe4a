/*
 * Serves the website's combat guide as one anonymous JSON document, or a disabled marker when the
 * website settings are missing or turn the guide off. Fixed hit-chance rules are rebuilt on every
 * request. The per-server part comes from a fifteen-second memory cache under one key: each
 * qualifying server gets its loot rules, combat limits and hosted world boss rules. BuildHitRules,
 * BuildLootRules, BuildLimits and BuildBossRule are internal static, so they need no controller
 * instance or request.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RENVOLOR.Web.AdminPanel.API;

// Live combat rules for the public website's combat guide. The hit defaults
// and world boss passing rules come from the running game data; the per-server
// part is cached for fifteen seconds, so the public endpoint doesn't walk the
// game servers on every view.

/// <summary>Publishes battle rules and world boss passing rules to the public website.</summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/combat-guide")]
public sealed class WebsiteCombatGuideController(
  IDictionary<int, IGameServer> servers,
  IPersistenceContextProvider persistence,
  IMemoryCache cache) : ControllerBase
{
  /// <summary>
  /// Caps the server list in the cached document; servers past the first 32 by id are left out.
  /// </summary>
  private const int MaximumServers = 32;
  private const int MaximumBossesPerServer = 16;

  /// <summary>
  /// The browser gets no-store, but the server-side cache still holds the per-server part for
  /// fifteen seconds.
  /// </summary>
  [HttpGet]
  public async ValueTask<IActionResult> GetAsync()
  {
    this.Response.Headers.CacheControl = "no-store";
    WebsiteConfiguration settings = await PlugInSettings.ReadActiveAsync(
      persistence, typeof(WebsitePlugIn), () => new WebsiteConfiguration(), this.HttpContext.RequestAborted).ConfigureAwait(false);
    // The settings are read on every request, so turning the guide off takes effect at once, even
    // while the cache still holds server data.
    if(settings is null || !settings.CombatGuideEnabled)
      return this.Ok(new { enabled = false });
    object[] served = cache.GetOrCreate(nameof(WebsiteCombatGuideController), entry =>
    {
      entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(15);
      return servers.Values.Where(static server => server is IGameServerContextProvider)
        .OrderBy(static server => ((IManageableServer)server).Id).Take(MaximumServers).Select(BuildServer).ToArray();
    });
    // A null or empty array gives 503. An empty array is cached as well, so this answer can last
    // up to fifteen seconds after the servers come up.
    if(served is not { Length: > 0 })
      return this.StatusCode(503); // the game servers aren't running yet (check again shortly)
    return this.Ok(new { enabled = true, rules = BuildHitRules(), servers = served });
  }

  internal static object BuildHitRules() => new
  {
    maxBaseChance = 2f,
    pvpDefenderChanceFloor = 0.5f,
    castleSiegeDefenderChanceFloor = 0.6,
    levelPenalties = RENVOLOR.GameLogic.AttackableExtensions.GetPvpHitPenalties().ToArray()
      .Select(static p => new { level = p.Item1, penalty = p.Item2 }).ToArray(),
    pvpExample = new
    {
      attackRate = 900,
      defenseRate = 600,
      attackerLevel = 200,
      defenderLevel = 300,
      hitChance = RENVOLOR.GameLogic.AttackableExtensions.GetPvpHitChance(900f, 600f, 200f, 300f),
    },
  };

  /// <summary>
  /// When the split is off, the example gives the top dealer 0.0 and the others 1.0 as fixed
  /// values, without calling GetDamageExperienceShare.
  /// </summary>
  internal static object BuildLootRules(MonsterAiConfiguration settings) => new
  {
    splitExpByDamage = settings.SplitExpByDamage,
    dropToTopDamageDealer = settings.DropToTopDamageDealer,
    exampleTopThreeShare = new
    {
      topDamage = 750,
      otherDamage = 250,
      kiMiRachGioi = settings.SplitExpByDamage ? AttackableNpcBase.GetDamageExperienceShare(750, 1_000) : 0.0,
      others = settings.SplitExpByDamage ? AttackableNpcBase.GetDamageExperienceShare(250, 1_000) : 1.0,
    },
  };

  /// <summary>
  /// Gives null when the plug-in or its configuration is missing or disabled. Otherwise a negative
  /// damage cap becomes 0, and reductions are clamped to 0–95, so 120 becomes 95.
  /// </summary>
  internal static object BuildLimits(CombatLimitsConfiguration limits) =>
    limits is null || !limits.Enabled
      ? null
      : new
      {
        maxDamagePerHit = int.Max(0, limits.MaxDamagePerHit),
        pvpDamageReductionPercent = int.Clamp(limits.PvpDamageReductionPercent, 0, 95),
        castleSiegeDamageReductionPercent = int.Clamp(limits.CastleSiegeDamageReductionPercent, 0, 95),
      };

  internal static object BuildBossRule(WorldBossDefinition boss) => new
  {
    name = new { en = Short(boss.NameEn), vi = Short(boss.NameVi) },
    rankByHighestDamage = boss.RankBy == WorldBossRankBy.HighestDamage,
    topAlsoGetParticipation = boss.TopAlsoGetParticipation,
    participationMinimumPercent = boss.ParticipationMinimumPercent,
    participationMinimumDamage = boss.ParticipationMinimumDamage,
    participation = !WorldBossEngine.RewardOf(boss, "participation").IsEmpty,
    lastHit = !WorldBossEngine.RewardOf(boss, "lasthit").IsEmpty,
    topTiersWithAward = new[] { 1, 2, 3, 10 }.Where(tier =>
    {
      // Tiers 1, 2, 3 and 10 are tried, and a tier whose band is null or has no reward is left out
      // of the list.
      string band = WorldBossEngine.RankTier(tier);
      return band is not null && !WorldBossEngine.RewardOf(boss, band).IsEmpty;
    }).ToArray(),
  };

  private static object BuildServer(IGameServer server)
  {
    IGameServerContext context = ((IGameServerContextProvider)server).Context;
    // One boss more than the cap is taken only to detect truncation. With 20 hosted bosses, 17 are
    // read, 16 are published, and the flag is true. With exactly 16, the flag is false. No plug-in
    // gives an empty array.
    WorldBossDefinition[] bosses = WorldBossesPlugIn.Get(context)?.GetHostedBosses(context.Id).Take(MaximumBossesPerServer + 1).ToArray() ?? [];
    return new
    {
      id = ((IManageableServer)server).Id,
      description = Short(((IManageableServer)server).Description),
      loot = BuildLootRules(MonsterAiPlugIn.For(context.PlugInManager)),
      pvpLimits = BuildLimits(context.FeaturePlugIns.GetPlugIn<CombatLimitsPlugIn>()?.Configuration),
      worldBosses = bosses.Take(MaximumBossesPerServer).Select(BuildBossRule).ToArray(),
      worldBossesTruncated = bosses.Length > MaximumBossesPerServer,
    };
  }

  /// <summary>
  /// A null value becomes empty, and a 200-character value is cut to its first 120.
  /// </summary>
  private static string Short(string value) => value?[..Math.Min(120, value.Length)] ?? string.Empty;
}
