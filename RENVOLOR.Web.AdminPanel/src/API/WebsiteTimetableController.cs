/*
 * Serves the public timetable snapshot as JSON. It reads the shared Timetable plug-in settings and
 * returns a disabled snapshot when they are not shared. Otherwise it builds the snapshot from a
 * running gameserver's in-memory context. With no running gameserver, it rebuilds the schedule
 * list from persisted plug-in settings: mini-games, invasions and world bosses, each gated by the
 * configuration's Show flags. In that case it resolves a schedule time zone from the host settings
 * or the configuration. Both paths read Find-the-GM winners from the store file named in the
 * configuration.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.InvasionEvents;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.GameLogic.PlugIns.Timetable;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.GameServer;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>State file the website widget reads. Anonymous, like the other public snapshots.</summary>
[ApiController, AllowAnonymous, Route("api/website/timetable")]
public sealed class WebsiteTimetableController(
    IPersistenceContextProvider persistence,
    IDataSource<GameConfiguration> gameConfigurationSource,
    IDictionary<int, IGameServer> servers,
    ILogger<WebsiteTimetableController> logger,
    IHostSettingsService? hostSettings = null) : ControllerBase
{
    [HttpGet]
    public async Task<IActionResult> GetAsync()
    {
        // no-store keeps browsers and proxies from caching the snapshot, so each widget poll gets
        // freshly computed next-start times.
        this.Response.Headers.CacheControl = "no-store";
        // The request-aborted token cancels the persistence reads below once the client
        // disconnects.
        var cancellationToken = this.HttpContext.RequestAborted;

        // Only the shared flag and the shared configuration are used here; the first tuple element
        // is discarded.
        var (_, shared, sharedConfig) = await PlugInSettings.ReadStoredAsync<TimetableConfiguration>(persistence, typeof(TimetablePlugIn), cancellationToken);

        // The website widget belongs to the Timetable plug-in, so when that plug-in isn't enabled nothing publishes - not even for a gameserver whose own plug-in set differs.
        if (!shared)
        {
            // The disabled snapshot uses a fresh default configuration, the enabled flag false,
            // and empty sources and winners, so the widget still receives a well-formed document.
            return this.Content(TimetableStateWriter.Write(TimetableEngine.BuildSnapshot(new TimetableConfiguration(), false, DateTime.UtcNow, Array.Empty<TimetableSourceItem>(), Array.Empty<FindGmWinnerEntry>())), "application/json");
        }

        var config = sharedConfig ?? new TimetableConfiguration();
        var utcNow = DateTime.UtcNow;

        // The configuration is shared, but the schedules live on a gameserver: prefer one that is running, since only a running gameserver has them in memory.
        var runningServer = servers.Values.OfType<GameServer.GameServer>().OrderBy(s => s.Id).FirstOrDefault();

        // runningServer is the lowest-Id concrete GameServer in the dictionary; with servers 2 and
        // 5 present, server 2 supplies the schedules.
        if (runningServer is not null)
        {
            // Sources come from the live context here, so none of the persisted plug-in reads of
            // the fallback path run.
            var runningSources = TimetableSourceCollector.CollectFromContext(runningServer.Context, config, utcNow);
            var runningWinners = TimetableStore.Open(config.FileName).ReadFindGmWinners();

            // Times are rendered in the running server's own time zone, not in the zone resolved
            // further down.
            var runningSnapshot = TimetableEngine.BuildSnapshot(config, true, utcNow, runningSources, runningWinners, ((IGameContext)runningServer.Context).ServerTimeZone);

            return this.Content(TimetableStateWriter.Write(runningSnapshot), "application/json");
        }

        // Without a running server the zone comes from the saved host settings when that service
        // is registered, otherwise from the host's current zone.
        var effectiveZone = hostSettings is not null ? HostSettings.ResolveTimeZone(hostSettings.Load().TimeZoneId) : HostSettings.CurrentTimeZone();
        // The configuration's own TimeZoneId overrides that only when no host settings service
        // exists and the id isn't blank.
        var scheduleTimeZone = hostSettings is null && !string.IsNullOrWhiteSpace(config.TimeZoneId) ? TimetableEngine.ResolveTimeZone(config.TimeZoneId) : effectiveZone;

        // The game configuration is optional: a load failure is only logged at debug level, and
        // the variable then stays null when it is handed to the collectors.
        GameConfiguration? gameConfiguration = null;

        try
        {
            gameConfiguration = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken);
        }
        catch (Exception exception)
        {
            logger.LogDebug(exception, "Could not load GameConfiguration while building the website timetable.");
        }

        // Enabled categories append to this list in a fixed order: mini-games, then invasions,
        // then world bosses.
        var sources = new List<TimetableSourceItem>();

        if (config.ShowMiniGames)
        {
            await CollectMiniGamesAsync(persistence, gameConfiguration!, scheduleTimeZone, utcNow, sources, cancellationToken);
        }

        if (config.ShowInvasions)
        {
            await CollectInvasionsAsync(persistence, gameConfiguration!, scheduleTimeZone, utcNow, sources, cancellationToken);
        }

        if (config.ShowWorldBosses)
        {
            // A null result adds no boss rows.
            var bossConfiguration = await PlugInSettings.ReadActiveAsync(persistence, typeof(WorldBossesPlugIn), () => new WorldBossesConfiguration(), cancellationToken);

            if (bossConfiguration is not null)
            {
                // A boss-specific TimeZone is honoured only when it is set and no host settings
                // service is registered, mirroring the rule for the schedule zone.
                var bossZone = string.IsNullOrWhiteSpace(bossConfiguration.TimeZone) || hostSettings is not null ? scheduleTimeZone :
                    TimetableEngine.ResolveTimeZone(bossConfiguration.TimeZone);

                // Disabled bosses are skipped, and each enabled boss becomes its own source.
                foreach (var boss in bossConfiguration.Bosses.Where(b => b.Enabled))
                {
                    sources.Add(TimetableSourceCollector.FromWorldBoss(boss, bossZone, utcNow, gameConfiguration));
                }
            }
        }

        // Winners come from the same store file as in the running path, so both paths list the
        // same winners.
        var fallbackWinners = TimetableStore.Open(config.FileName).ReadFindGmWinners();

        var fallbackSnapshot = TimetableEngine.BuildSnapshot(config, true, utcNow, sources, fallbackWinners, scheduleTimeZone);

        return this.Content(TimetableStateWriter.Write(fallbackSnapshot), "application/json");
    }

    /// <summary>
    /// Each mini-game plug-in type is paired with its kind and default configuration. Each one that
    /// yields a configuration contributes one source, with its next start computed from utcNow in
    /// the schedule zone.
    /// </summary>
    private static async Task CollectMiniGamesAsync(IPersistenceContextProvider persistence, GameConfiguration gameConfiguration, TimeZoneInfo scheduleTimeZone, DateTime utcNow,
        List<TimetableSourceItem> target, CancellationToken cancellationToken)
    {
        (Type Type, MiniGameType Kind, Func<PeriodicTaskConfiguration> Defaults)[] miniGames =
        [
            (typeof(BloodCastleStartPlugIn), MiniGameType.BloodCastle, () => BloodCastleStartConfiguration.Default),
            (typeof(DevilSquareStartPlugIn), MiniGameType.DevilSquare, () => DevilSquareStartConfiguration.Default),
            (typeof(ChaosCastleStartPlugIn), MiniGameType.ChaosCastle, () => ChaosCastleStartConfiguration.Default),
            (typeof(IllusionTempleStartPlugIn), MiniGameType.IllusionTemple, () => IllusionTempleStartConfiguration.Default),
            (typeof(KanturuStartPlugIn), MiniGameType.Kanturu, () => KanturuStartConfiguration.Default)
        ];

        foreach (var miniGame in miniGames)
        {
            // A null configuration leaves that mini-game off the timetable.
            var configuration = await PlugInSettings.ReadActiveAsync(persistence, miniGame.Type, miniGame.Defaults, cancellationToken);

            if (configuration is not null)
            {
                target.Add(TimetableSourceCollector.FromMiniGame(miniGame.Kind, configuration, gameConfiguration, configuration.GetNextStartUtc(utcNow, scheduleTimeZone)));
            }
        }
    }

    /// <summary>
    /// Three invasions are read through ReadActiveAsync like the mini-games, while rabbits, snowmen
    /// and Find-the-GM go through the stored-settings path below.
    /// </summary>
    private static async Task CollectInvasionsAsync(IPersistenceContextProvider persistence, GameConfiguration gameConfiguration, TimeZoneInfo scheduleTimeZone, DateTime utcNow,
        List<TimetableSourceItem> target, CancellationToken cancellationToken)
    {
        (Type Type, Func<PeriodicInvasionConfiguration> Defaults)[] invasions =
        [
            (typeof(GoldenInvasionPlugIn), () => InvasionConfigurationDefaults.Golden),
            (typeof(RedDragonInvasionPlugIn), () => InvasionConfigurationDefaults.RedDragon),
            (typeof(WhiteWizardInvasionPlugIn), () => InvasionConfigurationDefaults.WhiteWizard)
        ];

        foreach (var invasion in invasions)
        {
            var configuration = await PlugInSettings.ReadActiveAsync(persistence, invasion.Type, invasion.Defaults, cancellationToken);

            if (configuration is not null)
            {
                var source = TimetableSourceCollector.FromInvasion(invasion.Type, configuration, gameConfiguration);
                // The next start is set explicitly from the configuration's own schedule,
                // evaluated in the chosen zone.
                source.ExplicitNextStartUtc = configuration.GetNextStartUtc(utcNow, scheduleTimeZone);

                target.Add(source);
            }
        }

        await CollectDisabledByDefaultInvasionAsync(persistence, typeof(RabbitInvasionPlugIn), () => InvasionConfigurationDefaults.Rabbits, gameConfiguration, scheduleTimeZone, utcNow,
            target, cancellationToken);

        await CollectDisabledByDefaultInvasionAsync(persistence, typeof(SnowmanInvasionPlugIn), () => InvasionConfigurationDefaults.Snowmen, gameConfiguration, scheduleTimeZone, utcNow,
            target, cancellationToken);

        await CollectDisabledByDefaultInvasionAsync(persistence, typeof(FindTheGmInvasionPlugIn), () => new FindTheGmConfiguration(), gameConfiguration, scheduleTimeZone, utcNow,
            target, cancellationToken);
    }

    /// <summary>
    /// Unlike ReadActiveAsync, this publishes only when the stored record is shared. A shared
    /// record without saved values falls back to the defaults factory.
    /// </summary>
    private static async Task CollectDisabledByDefaultInvasionAsync<TConfig>(IPersistenceContextProvider persistence, Type plugInType, Func<TConfig> defaults,
        GameConfiguration gameConfiguration, TimeZoneInfo scheduleTimeZone, DateTime utcNow, List<TimetableSourceItem> target, CancellationToken cancellationToken)
        where TConfig : PeriodicInvasionConfiguration
    {
        var (_, hasShared, saved) = await PlugInSettings.ReadStoredAsync<TConfig>(persistence, plugInType, cancellationToken);

        if (!hasShared)
        {
            return;
        }

        var configuration = saved ?? defaults();

        var source = TimetableSourceCollector.FromInvasion(plugInType, configuration, gameConfiguration);
        source.ExplicitNextStartUtc = configuration.GetNextStartUtc(utcNow, scheduleTimeZone);

        target.Add(source);
    }
}
