/*
 * Publishes a server guide for the website from up to 32 running game servers, ordered by context
 * id. For each server it joins the guide, extras and realm rules, next to the website plug-in's
 * client-rule and not-for-sale texts in English and Vietnamese. The assembled object lives in the
 * memory cache for 15 seconds, and clients may cache it for as long. With no server running it
 * answers 503, uncached.
 */
using RENVOLOR.DataModel.Configuration; using RENVOLOR.DataModel.Configuration.Items; using RENVOLOR.DataModel.Configuration.ItemCrafting; using RENVOLOR.GameLogic; using RENVOLOR.GameLogic.CashShop; using RENVOLOR.GameLogic.PlugIns; using RENVOLOR.GameLogic.PlugIns.ActivityLog; using RENVOLOR.GameLogic.PlugIns.AntiCheat; using RENVOLOR.GameLogic.PlugIns.GameplayRules; using RENVOLOR.GameLogic.PlugIns.Vip; using RENVOLOR.Interfaces; using RENVOLOR.Persistence; using Microsoft.AspNetCore.Authorization; using Microsoft.AspNetCore.Mvc; using Microsoft.Extensions.Caching.Memory; using System.Globalization;
namespace RENVOLOR.Web.AdminPanel.API;
[ApiController][AllowAnonymous][Route("api/website/server-guide")]
public sealed class WebsiteServerGuideController(IDictionary<int,IGameServer>servers,IPersistenceContextProvider persistence,IMemoryCache cache):ControllerBase
{const string CacheKey="website-server-guide";const int MaximumServers=32;
/// <summary>
/// The server list read here only matters when the cache entry is built, so servers starting or
/// stopping show up after at most 15 seconds. A missing website configuration falls back to
/// defaults, so the text fields are still present.
/// </summary>
[HttpGet]public async ValueTask<IActionResult>GetAsync(){GameLogic.IGameServerContextProvider[]running=[.. servers.Values.OfType<GameLogic.IGameServerContextProvider>().OrderBy(server=>server.Context.Id).Take(MaximumServers)];if(running.Length==0){Response.Headers.CacheControl="no-store";return StatusCode(503);}var cached=await cache.GetOrCreateAsync(CacheKey,async entry=>{entry.AbsoluteExpirationRelativeToNow=TimeSpan.FromSeconds(15);var configuration=await PlugInSettings.ReadActiveAsync<WebsiteConfiguration>(persistence,typeof(WebsitePlugIn),HttpContext.RequestAborted).ConfigureAwait(false)??new WebsiteConfiguration();return new{GeneratedAt=DateTimeOffset.UtcNow,ClientRules=new{En=configuration.ServerClientRulesEn,Vi=configuration.ServerClientRulesVi},NotForSale=new{En=configuration.ServerNotForSaleEn,Vi=configuration.ServerNotForSaleVi},Servers=running.Select(server=>new{id=server.Context.Id,guide=Build(server.Context),extras=Extras(server.Context),rules=RealmRules(server.Context)}).ToArray()};}).ConfigureAwait(false);Response.Headers.CacheControl="public,max-age=15";return Ok(cached);}
/// <summary>
/// Builds a product filter: without cash shop settings on the server every product is rejected,
/// otherwise CashShopProductDelivery.CanDeliver decides for that server.
/// </summary>
private static Func<CashShopProduct,bool>ShopEligibility(GameLogic.IGameContext context)=>CashShopFeaturePlugIn.GetSettings(context)is null?(CashShopProduct _)=>false:product=>CashShopProductDelivery.CanDeliver(context,product);
/// <summary>
/// NPCs shown are distinct active monster definitions spawned at least once on an active map that
/// offer a quest or a crafting. Activity settings default to a new configuration when the plug-in
/// is absent, so the valuable-drops flag is still read, yet activityEnabled still requires the
/// plug-in.
/// </summary>
private static object Extras(IGameServerContext context){var npcs=context.ServerConfiguration.Maps.Where(map=>map.IsActive).SelectMany(map=>map.MonsterSpawns).Where(spawn=>spawn.Quantity>0).Select(spawn=>spawn.MonsterDefinition).OfType<MonsterDefinition>().Where(npc=>npc.IsActive&&(npc.Quests.Count>0||npc.ItemCraftings.Count>0)).Distinct().ToArray();var activity=ActivityLogPlugIn.Get(context);var option=activity?.Configuration??new ActivityLogConfiguration();var antiCheat=context.FeaturePlugIns.GetPlugIn<AntiCheatPlugIn>()?.Configuration?.Enabled==true;var activityEnabled=activity is not null&&option.Enabled;
var loot=WebsiteHomeLootProjection.Build(context.Configuration,context.ServerConfiguration.Maps,WebsiteServerGuideProjection.ShopProducts(context.Configuration,ShopEligibility(context)).Select(offer=>offer.Product));
var muHelperEnabled=context.FeaturePlugIns.GetPlugIn<GameLogic.MuHelper.MuHelperFeaturePlugIn>()?.Configuration is not null;
var vip=VipPlugIn.Get(context)?.Configuration;var vipEnabled=vip is not null && vip.Enabled;var minigameGateEnabled=context.FeaturePlugIns.GetPlugIn<MultiVaultPlugIn>()?.Configuration?.Enabled==true;var shopEnabled=CashShopFeaturePlugIn.GetSettings(context)is not null;
return WebsiteServerGuideExtrasProjection.Build(npcs,antiCheat,activityEnabled,option.OnlyValuableDropsAndPickups,loot,new{noviceCharacterMuHelperEnabled=muHelperEnabled,vipEnabled,minigameGateEnabled,shopEnabled});}
/// <summary>
/// Missing plug-ins pass null configurations; only the first active inventory extension delivery
/// plug-in's configuration is used.
/// </summary>
private static object Build(GameLogic.IGameContext context)=>WebsiteServerGuideProjection.Build(context.Configuration,context.FeaturePlugIns.GetPlugIn<GameLogic.MuHelper.MuHelperFeaturePlugIn>()?.Configuration,VipPlugIn.Get(context)?.Configuration,context.FeaturePlugIns.GetPlugIn<MultiVaultPlugIn>()?.Configuration,context.FeaturePlugIns.GetPlugIn<RateTuningPlugIn>()?.Configuration,ShopEligibility(context),context.PlugInManager.GetActivePlugInsOf<ICashShopProductDeliveryPlugIn>().OfType<InventoryExtensionDeliveryPlugIn>().FirstOrDefault()?.Configuration);
/// <summary>
/// Reports the Devil Square duration range over active definitions with a positive duration, e.g.
/// 600 and 900 seconds give {min=600,max=900}; with none the field is null.
/// </summary>
private static object RealmRules(GameLogic.IGameContext context){var dumpDurationsSeconds=context.Configuration.MiniGameDefinitions.Where(definition=>definition is not null&&definition.IsActive&&definition.Type==MiniGameType.DevilSquare&&definition.GameDuration>TimeSpan.Zero).Select(definition=>definition.GameDuration.TotalSeconds).ToArray();return new{guildCreateMinimumLevel=GuildLimitsPlugIn.GetMinimumCreateLevel(context),guildWarDumpDurationSeconds=dumpDurationsSeconds.Length==0?null:new{min=dumpDurationsSeconds.Min(),max=dumpDurationsSeconds.Max()}};}}
