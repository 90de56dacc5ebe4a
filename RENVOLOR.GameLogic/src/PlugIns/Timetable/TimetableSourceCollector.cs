/*
 * Builds the list of timetable entries shown to players by reading the live configuration of each
 * active periodic-task plug-in and turning it into TimetableSourceItem objects with English and
 * Vietnamese names, maps and rewards. CollectFromContext is the entry point: each section is gated
 * by a flag of the timetable configuration, and the sections run in a fixed order: mini games,
 * Castle Siege, invasions, Last Man Standing, Season 9 events, Loren Deep, world bosses, then
 * arena schedules. The sections hand off to the public From* builders, which resolve display text
 * through the private Describe* helpers and fall back to literal names when the game configuration
 * lacks a map or item. Next-start times come from scheduled plug-ins or boss schedules, and live
 * flags come from each plug-in's own state, so the result is a snapshot taken at the given utcNow.
 * The class keeps no state besides the two culture objects used for translation lookups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.GameLogic.PlugIns.InvasionEvents;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.GameLogic.PlugIns.S6Events;
using RENVOLOR.GameLogic.PlugIns.SeasonNineEvents;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.Timetable;

/// <summary>
/// Translates the live plug-in configurations (mini games, invasions,
/// world bosses) into language-aware timetable entries.
/// </summary>
public static class TimetableSourceCollector
{
    /// <summary>
    /// Culture passed to every GetTranslation call that fills an English field.
    /// </summary>
    private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en");
    /// <summary>
    /// Culture passed to every GetTranslation call that fills a Vietnamese field.
    /// </summary>
    private static readonly CultureInfo Vietnamese = CultureInfo.GetCultureInfo("vi");

    /// <summary>
    /// Builds one invasion entry. Drops are the first eight distinct active items from the drop
    /// groups of active monsters spawned by this invasion, and Find the GM replaces them with its
    /// winner reward. isActiveNow is copied into IsLiveNow unchanged.
    /// </summary>
    public static TimetableSourceItem FromInvasion(Type plugInType, PeriodicInvasionConfiguration configuration, GameConfiguration gameConfiguration, bool isActiveNow = false)
    {
        // Id and names depend only on the plug-in type's name, so two configurations of the same
        // plug-in type get the same Id.
        var (id, nameEn, nameVi) = DescribeInvasion(plugInType);
        // Non-null only for the Find the GM configuration, and that switches the drop text, the
        // map text source stays the same, and WinnerReward is set.
        var foundTheGmConfiguration = configuration as FindTheGmConfiguration;
        // Monster ids are widened to int so they can be compared with monster.Number. The set also
        // removes duplicates when several mob entries use the same monster.
        var monsterIds = configuration.Mobs.Select(mob => (int)mob.MonsterId).ToHashSet();
        // If the game configuration or its monster list is null, drops become an empty array and
        // the drop text is an empty string. Distinct runs before Take, so an item dropped by
        // several monsters takes only one of the eight slots.
        var drops = gameConfiguration?.Monsters?
            .Where(monster => monster.IsActive && monsterIds.Contains(monster.Number))
            .SelectMany(monster => monster.DropItemGroups)
            .SelectMany(group => group.PossibleItems)
            .Where(item => item.IsActive)
            .Distinct()
            .Take(8)
            .ToArray() ?? [];

        // Rewards of the Find the GM winner.
        var rewardParts = foundTheGmConfiguration is null
            ? string.Empty
            : string.Join(" + ",
                new[]
                {
                    foundTheGmConfiguration.RewardCoins > 0
                        ? $"{foundTheGmConfiguration.RewardCoins} {foundTheGmConfiguration.RewardCoinType}"
                        : string.Empty,
                    foundTheGmConfiguration.RewardZen > 0
                        ? $"{foundTheGmConfiguration.RewardZen:N0} Zen"
                        : string.Empty,
                }.Where(part => part.Length > 0));

        // Map names of all spawn points.
        var (mapsEn, mapsVi) = DescribeInvasionMaps(configuration, gameConfiguration);

        // For Find the GM, both language fields get the same reward text. Example: RewardCoins 100
        // and RewardZen 5000000 give "100 <coin type> + 5,000,000 Zen", with the group separator
        // taken from the current culture because of N0. If both are zero, the text is empty.
        return new TimetableSourceItem
        {
            Id = id,
            Category = "invasion",
            NameEn = nameEn,
            NameVi = nameVi,
            MapsEn = mapsEn,
            MapsVi = mapsVi,
            DropsEn = foundTheGmConfiguration is null ? string.Join(", ", drops.Select(item => item.Name.GetTranslation(English, fallback: true))) : rewardParts,
            DropsVi = foundTheGmConfiguration is null ? string.Join(", ", drops.Select(item => item.Name.GetTranslation(Vietnamese, fallback: true))) : rewardParts,
            DailyTimes = configuration.Timetable.ToList(),
            Duration = configuration.TaskDuration > TimeSpan.Zero ? configuration.TaskDuration : TimeSpan.FromMinutes(20),
            IsLiveNow = isActiveNow,
            InvasionConfiguration = configuration,
            WinnerReward = foundTheGmConfiguration is null ? null : (foundTheGmConfiguration.RewardCoins, foundTheGmConfiguration.RewardCoinType, foundTheGmConfiguration.RewardZen),
        };
    }

    /// <summary>
    /// Collects every entry for one moment in time. When serverId is given, entries are filtered to
    /// that game server, and bosses with no server of their own are matched against
    /// defaultBossServerId. When serverId is null, nothing is filtered by server, and invasion
    /// spawn lists are not read.
    /// </summary>
    public static List<TimetableSourceItem> CollectFromContext(IGameContext gameContext, TimetableConfiguration timetableConfiguration, DateTime utcNow, byte? serverId = null, byte? defaultBossServerId = null)
    {
        // Entries are appended section by section, and the list order is the section order below.
        var items = new List<TimetableSourceItem>();
        var configuration = gameContext.Configuration;
        // Server time zone used to turn the scheduled plug-ins' local daily times into the next
        // start in UTC.
        var timeZone = gameContext.ServerTimeZone;

        // Mini games (from the registered scheduled mini-game plug-ins).
        if (timetableConfiguration.ShowMiniGames)
        {
            // Only active plug-ins of the periodic-task type that also start a mini game are
            // considered. Their Key supplies the MiniGameType, which decides the entry's Id and
            // names.
            foreach (var plugIn in gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<IPeriodicMiniGameStartPlugIn>())
            {
                // A mini game plug-in that cannot report its next start is left out of the
                // timetable entirely.
                if (plugIn is not IScheduledPlugIn scheduled)
                {
                    continue;
                }

                // The configuration is read by reflection, with the plug-in's default
                // configuration as the fallback. The entry is skipped when neither gives a
                // PeriodicTaskConfiguration.
                var taskConfiguration = TryReadTaskConfiguration(plugIn);
                // The server check applies only when a serverId was passed in, so a null serverId
                // keeps every mini game.
                if (taskConfiguration is null || (serverId.HasValue && !taskConfiguration.IsEnabledOnServer(serverId.Value)))
                {
                    continue;
                }

                // The explicit next start comes from the plug-in's own schedule, and the live flag
                // comes from asking the plug-in with the game context.
                items.Add(FromMiniGame(
                    type: plugIn.Key,
                    configuration: taskConfiguration,
                    gameConfiguration: configuration,
                    explicitNextStartUtc: scheduled.GetNextStartUtc(utcNow, timeZone),
                    isLiveNow: plugIn is { } liveHost && liveHost.IsEventActive(gameContext)));
            }
        }

        // Castle Siege — a plug-in registered on the context.
        if (timetableConfiguration.ShowMiniGames && gameContext is IGameServerContext gameServerContext)
        {
            // Castle Siege needs both the ShowMiniGames flag and a game-server context. The siege
            // context is taken from the first active CastleSiegePlugIn, and it stays null when no
            // such plug-in exists.
            var context = gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<CastleSiegePlugIn>().FirstOrDefault()?.GetContext(gameContext);
            // The entry is added only when every check passes: siege enabled, a siege map defined
            // and active, a map with the same number active in this server's configuration, and
            // FromCastleSiege returning an item. If any check fails, Castle Siege is silently left
            // out.
            if (context?.Configuration is { Enabled: true } siegeConfiguration
                && siegeConfiguration.CastleSiegeMapDefinition is { } siegeMap
                && siegeMap.IsActive
                && gameServerContext.ServerConfiguration.Maps.Any(map => map.IsActive && map.Number == siegeMap.Number)
                && FromCastleSiege(context, utcNow) is { } castleSiegeItem)
            {
                // Castle Siege never carries daily times. Its timing comes only from the explicit
                // start and end values set in FromCastleSiege.
                items.Add(castleSiegeItem);
            }
        }

        // Parses "HH:mm" daily times; invalid entries are skipped.
        static List<TimeOnly> ParseTimes(IEnumerable<string> raws) => raws
            .Select(raw => TimeOnly.TryParseExact(raw?.Trim(), "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var time)
                ? (TimeOnly?)time
                : null)
            .Where(t => t.HasValue)
            .Select(t => t!.Value)
            .ToList();

        // Every active periodic-task plug-in is probed. Only those whose Configuration, or default
        // configuration, is a PeriodicInvasionConfiguration become invasion entries.
        if (timetableConfiguration.ShowInvasions)
        {
            foreach (var plugIn in gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>())
            {
                // Plug-ins without an invasion configuration are skipped here, so mini game and
                // event plug-ins fall through this loop.
                if (TryReadInvasionConfiguration(plugIn) is not { } invasionConfiguration)
                {
                    continue;
                }

                // A serverId filters out invasions that are not enabled on that server. Without a
                // serverId, every invasion is kept.
                if (serverId.HasValue && !invasionConfiguration.IsEnabledOnServer(serverId.Value))
                {
                    continue;
                }

                // isActiveNow is always false here, so invasion entries do not report a live state
                // from this path.
                var invasionItem = FromInvasion(plugIn.GetType(), invasionConfiguration, configuration, isActiveNow: false);
                // Only scheduled invasion plug-ins get an explicit next start. The others keep
                // just their daily times.
                if (plugIn is IScheduledPlugIn scheduledInvasion)
                {
                    invasionItem.ExplicitNextStartUtc = scheduledInvasion.GetNextStartUtc(utcNow, timeZone);
                }
                // Spawn lists are read only for a specific server and only from plug-ins that can
                // report them.
                if (serverId.HasValue && plugIn is IInvasionScheduleSpawns spawnSource)
                {
                    invasionItem.ActiveInvasionSpawns = spawnSource.ActiveSpawns(gameContext);
                }
                items.Add(invasionItem);
            }
        }

        // Duel Arena (LMS) from the S6 events plug-in.
        if (timetableConfiguration.ShowMiniGames)
        {
            // Last Man Standing uses the first active S6EventsPlugIn. It needs the plug-in's
            // configuration enabled and LmsEnabled set, and a missing plug-in or null
            // configuration skips it.
            var s6Plugin = gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<S6EventsPlugIn>().FirstOrDefault();
            if (s6Plugin?.Configuration is { Enabled: true } s6Cfg && s6Cfg.LmsEnabled)
            {
                // The arena map name comes from the game configuration when a map with
                // LmsArenaMapNumber exists, otherwise from the literal fallbacks.
                var arenaMap = configuration.Maps?.FirstOrDefault(m => m.Number == s6Cfg.LmsArenaMapNumber);
                items.Add(new TimetableSourceItem
                {
                    Id = "event-lms",
                    Category = "event",
                    NameEn = "Last Man Standing",
                    NameVi = "Chiến Trường Sinh Tử (LMS)",
                    MapsEn = arenaMap?.Name.GetTranslation(English, fallback: true) ?? "Duel Arena",
                    MapsVi = arenaMap?.Name.GetTranslation(Vietnamese, fallback: true) ?? "Đấu Trường",
                    DropsEn = $"{s6Cfg.LmsRewardCoins} {s6Cfg.LmsRewardCoinType} + {s6Cfg.LmsRewardZen:N0} Zen",
                    DropsVi = $"{s6Cfg.LmsRewardCoins} {s6Cfg.LmsRewardCoinType} + {s6Cfg.LmsRewardZen:N0} Zen",
                    DailyTimes = ParseTimes(s6Cfg.LmsDailyTimes),
                    Duration = TimeSpan.FromMinutes(Math.Max(1, s6Cfg.LmsRegistrationMinutes + s6Cfg.LmsDurationMinutes)),
                    IsLiveNow = s6Plugin.IsLmsActive,
                    WinnerReward = (s6Cfg.LmsRewardCoins, s6Cfg.LmsRewardCoinType, s6Cfg.LmsRewardZen),
                });
            }
        }

        // Season 9 content — mini games the server master can run.
        if (timetableConfiguration.ShowMiniGames)
        {
            // Season 9 events require the plug-in's configuration to be enabled and, when
            // SeasonNineOnly is set, this instance to be the Season 9 one. Each of the four events
            // below is then added only if its own flag is set.
            var seasonNine = gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<SeasonNineEventsPlugIn>().FirstOrDefault();
            if (seasonNine?.Configuration is { Enabled: true } s9Cfg && (!s9Cfg.SeasonNineOnly || RenvolorSeasonInstance.IsSeasonNine))
            {
                // Each Season 9 event asks the plug-in for its live state with its own key string,
                // and that key must match what the plug-in uses.
                if (s9Cfg.AcheronGuardianEnabled)
                {
                    items.Add(new TimetableSourceItem
                    {
                        Id = "event-s9-acheron",
                        Category = "event",
                        NameEn = "Acheron Guardian",
                        NameVi = "Hộ Vệ Acheron",
                        MapsEn = "Acheron / Debenter",
                        MapsVi = "Acheron / Debenter",
                        DropsEn = $"{s9Cfg.AcheronGuardianRewardCoins} {s9Cfg.AcheronGuardianRewardCoinType} + {s9Cfg.AcheronGuardianRewardZen:N0} Zen",
                        DropsVi = $"{s9Cfg.AcheronGuardianRewardCoins} {s9Cfg.AcheronGuardianRewardCoinType} + {s9Cfg.AcheronGuardianRewardZen:N0} Zen",
                        DailyTimes = ParseTimes(s9Cfg.AcheronGuardianDailyTimes),
                        Duration = TimeSpan.FromMinutes(Math.Max(1, s9Cfg.AcheronGuardianDurationMinutes)),
                        IsLiveNow = seasonNine.IsEventLive("acheron"),
                        WinnerReward = (s9Cfg.AcheronGuardianRewardCoins, s9Cfg.AcheronGuardianRewardCoinType, s9Cfg.AcheronGuardianRewardZen),
                    });
                }
                // Arena Battle's duration is the configured minutes with a floor of one, and its
                // reward text uses the winner reward fields.
                if (s9Cfg.ArcaBattleEnabled)
                {
                    items.Add(new TimetableSourceItem
                    {
                        Id = "event-s9-arca",
                        Category = "event",
                        NameEn = "Arca Battle",
                        NameVi = "Chiến Trường Arca",
                        MapsEn = "Alkmaar / Ubaid / Debenter",
                        MapsVi = "Alkmaar / Ubaid / Debenter",
                        DropsEn = $"{s9Cfg.ArcaBattleWinnerCoins} {s9Cfg.ArcaBattleWinnerCoinType} + {s9Cfg.ArcaBattleWinnerZen:N0} Zen",
                        DropsVi = $"{s9Cfg.ArcaBattleWinnerCoins} {s9Cfg.ArcaBattleWinnerCoinType} + {s9Cfg.ArcaBattleWinnerZen:N0} Zen",
                        DailyTimes = ParseTimes(s9Cfg.ArcaBattleDailyTimes),
                        Duration = TimeSpan.FromMinutes(Math.Max(1, s9Cfg.ArcaBattleDurationMinutes)),
                        IsLiveNow = seasonNine.IsEventLive("arca"),
                        WinnerReward = (s9Cfg.ArcaBattleWinnerCoins, s9Cfg.ArcaBattleWinnerCoinType, s9Cfg.ArcaBattleWinnerZen),
                    });
                }
                // Chaos Castle Survival follows the same pattern, with fixed map text in both
                // languages.
                if (s9Cfg.ChaosCastleSurvivalEnabled)
                {
                    items.Add(new TimetableSourceItem
                    {
                        Id = "event-s9-ccs",
                        Category = "event",
                        NameEn = "Chaos Castle Survival",
                        NameVi = "Hỗn Nguyên Lâu Sinh Tồn",
                        MapsEn = "Chaos Castle Survival",
                        MapsVi = "Hỗn Nguyên Lâu Sinh Tồn",
                        DropsEn = $"{s9Cfg.ChaosCastleSurvivalWinnerCoins} {s9Cfg.ChaosCastleSurvivalWinnerCoinType} + {s9Cfg.ChaosCastleSurvivalWinnerZen:N0} Zen",
                        DropsVi = $"{s9Cfg.ChaosCastleSurvivalWinnerCoins} {s9Cfg.ChaosCastleSurvivalWinnerCoinType} + {s9Cfg.ChaosCastleSurvivalWinnerZen:N0} Zen",
                        DailyTimes = ParseTimes(s9Cfg.ChaosCastleSurvivalDailyTimes),
                        Duration = TimeSpan.FromMinutes(Math.Max(1, s9Cfg.ChaosCastleSurvivalDurationMinutes)),
                        IsLiveNow = seasonNine.IsEventLive("ccs"),
                        WinnerReward = (s9Cfg.ChaosCastleSurvivalWinnerCoins, s9Cfg.ChaosCastleSurvivalWinnerCoinType, s9Cfg.ChaosCastleSurvivalWinnerZen),
                    });
                }
                // Tormented Square's duration is round length times round count, with the count
                // raised to at least 1 and the total to at least 5 minutes.
                if (s9Cfg.TormentedSquareEnabled)
                {
                    items.Add(new TimetableSourceItem
                    {
                        Id = "event-s9-tsquare",
                        Category = "event",
                        NameEn = "Tormented Square",
                        NameVi = "Quảng Trường Đau Khổ",
                        MapsEn = "Tormented Square",
                        MapsVi = "Quảng Trường Đau Khổ",
                        DropsEn = $"{s9Cfg.TormentedSquareWinnerCoins} {s9Cfg.TormentedSquareWinnerCoinType} + {s9Cfg.TormentedSquareWinnerZen:N0} Zen",
                        DropsVi = $"{s9Cfg.TormentedSquareWinnerCoins} {s9Cfg.TormentedSquareWinnerCoinType} + {s9Cfg.TormentedSquareWinnerZen:N0} Zen",
                        DailyTimes = ParseTimes(s9Cfg.TormentedSquareDailyTimes),
                        Duration = TimeSpan.FromMinutes(Math.Max(5, s9Cfg.TormentedSquareRoundMinutes * Math.Max(1, s9Cfg.TormentedSquareRoundsCount))),
                        IsLiveNow = seasonNine.IsEventLive("tsquare"),
                        WinnerReward = (s9Cfg.TormentedSquareWinnerCoins, s9Cfg.TormentedSquareWinnerCoinType, s9Cfg.TormentedSquareWinnerZen),
                    });
                }
            }
        }

        // Loren Deep — scheduled invasion (S6 content).
        if (timetableConfiguration.ShowInvasions)
        {
            // Loren Deep reads the same S6EventsPlugIn as Last Man Standing, but it is gated by
            // ShowInvasions rather than ShowMiniGames.
            var s6Inv = gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<S6EventsPlugIn>().FirstOrDefault();
            if (s6Inv?.Configuration is { Enabled: true } lorenCfg && lorenCfg.LorenDeepEnabled)
            {
                // The map name comes from LorenDeepMapNumber when that map exists, otherwise from
                // the literal Loren names. The drop text is fixed and does not come from the
                // configuration.
                var lorenMap = configuration.Maps?.FirstOrDefault(m => m.Number == lorenCfg.LorenDeepMapNumber);
                items.Add(new TimetableSourceItem
                {
                    Id = "event-lorendeep",
                    Category = "invasion",
                    NameEn = "Loren Deep",
                    NameVi = "Quái Xâm Lăng Loren",
                    MapsEn = lorenMap?.Name.GetTranslation(English, fallback: true) ?? "Valley of Loren",
                    MapsVi = lorenMap?.Name.GetTranslation(Vietnamese, fallback: true) ?? "Thung lũng Loren",
                    DropsEn = "Hero Mutant, Omega Wing, Axl Hero, Gigas Golem, Erohim",
                    DropsVi = "Chiến binh Đột biến, Cánh Omega, Axl Hero, Gigas Golem, Erohim",
                    DailyTimes = ParseTimes(lorenCfg.LorenDeepDailyTimes),
                    Duration = TimeSpan.FromMinutes(Math.Max(5, lorenCfg.LorenDeepDurationMinutes)),
                    IsLiveNow = s6Inv.IsLorenDeepActive,
                });
            }
        }

        // World bosses (plugin managed).
        if (timetableConfiguration.ShowWorldBosses)
        {
            // World bosses come from the first active WorldBossesPlugIn. Without one, no boss
            // entries are produced.
            var plugin = gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<WorldBossesPlugIn>().FirstOrDefault();
            if (plugin is not null)
            {
                // A null plug-in configuration is replaced by a fresh default one, so the boss
                // list and time zone still resolve.
                var bossConfiguration = plugin.Configuration ?? new WorldBossesConfiguration();
                var bossTimeZone = TimetableEngine.ResolveTimeZone(bossConfiguration.TimeZone);
                // A new engine is built on each call over the store opened from the configured
                // file name, so alive states are read fresh for every collection.
                var engine = new WorldBossEngine(bossConfiguration, WorldBossStore.Open(bossConfiguration.FileName));
                // Alive states are keyed by boss id, ignoring case. Two alive states with the same
                // id would make ToDictionary throw.
                var liveFights = engine.AllAlive().ToDictionary(state => state.BossId, state => state, StringComparer.OrdinalIgnoreCase);
                // Without a serverId, every enabled boss is listed. Otherwise the boss's own
                // GameServerId is used when it is not negative, then defaultBossServerId, then the
                // requested server itself. Example: GameServerId -1 with default 2 excludes the
                // boss on server 1, and with no default it is included.
                foreach (var boss in bossConfiguration.Bosses.Where(b =>
                    b.Enabled
                    && (!serverId.HasValue || ((b.GameServerId >= 0 ? b.GameServerId : defaultBossServerId ?? serverId.Value) == serverId.Value))))
                {
                    // A boss with no alive state leaves aliveFight null, and that makes the entry
                    // not live and leaves its explicit end unset.
                    liveFights.TryGetValue(boss.Id, out var aliveFight);
                    items.Add(FromWorldBoss(boss, bossTimeZone, utcNow, configuration, aliveFight));
                }
            }
        }

        // Arena scheduled events (battle royale / guild war), unless this
        // is the arena instance itself.
        if (!RenvolorSeasonInstance.IsArena)
        {
            // Arena schedules are added whatever the Show flags say, but not on the arena instance
            // itself.
            items.AddRange(RENVOLOR.GameLogic.PlugIns.Arena.ArenaScheduleNoticesPlugIn.Schedules().Select(FromArena));
        }

        return items;
    }

    /// <summary>
    /// Returns a Castle Siege entry only when the siege is running with a future state end time, or
    /// when the schedule has a Siege period for utcNow. Otherwise it returns null, and the caller
    /// then adds nothing.
    /// </summary>
    public static TimetableSourceItem? FromCastleSiege(CastleSiegeContext siege, DateTime utcNow)
    {
        // The start and end of the Siege period found here are used when the event is not running
        // right now.
        var stateActive = siege.GetSchedule().FindPeriod(CastleSiegeState.Siege, utcNow);
        // Running with a future end time counts as live. A running event whose end time has
        // already passed is not live.
        var visible = siege.IsEventRunning && siege.StateEndTimeUtc > utcNow;
        if (!visible && stateActive is null)
        {
            return null;
        }

        // A missing map definition gives empty map text, not a fallback name.
        var map = siege.Configuration.CastleSiegeMapDefinition;
        return new TimetableSourceItem
        {
            Id = "event-castle-siege",
            Category = "event",
            NameEn = "Castle Siege",
            NameVi = "Công thành chiến",
            MapsEn = map?.Name.GetTranslation(English, fallback: true) ?? string.Empty,
            MapsVi = map?.Name.GetTranslation(Vietnamese, fallback: true) ?? string.Empty,
            ExplicitNextStartUtc = stateActive?.StartUtc,
            ExplicitEndsAtUtc = visible ? siege.StateEndTimeUtc : stateActive?.EndUtc,
            IsLiveNow = visible,
        };
    }

    /// <summary>
    /// Maps one arena schedule entry to an entry. Kind "royale" gives the battle royale texts and a
    /// 12-minute duration, and any other kind gives guild war with 15 minutes. A null entry throws
    /// ArgumentNullException.
    /// </summary>
    public static TimetableSourceItem FromArena(RENVOLOR.Persistence.ArenaScheduleEntry entry)
    {
        ArgumentNullException.ThrowIfNull(entry);
        var isRoyale = entry.Kind == "royale";
        // The parsed times and days are used through their out values, and the boolean results of
        // both parse calls are not checked here.
        RENVOLOR.GameLogic.PlugIns.WorldBosses.WorldBossSchedule.TryParseTimes(entry.Times, out var times);
        RENVOLOR.GameLogic.PlugIns.Arena.ArenaGuildWarEngine.TryParseDays(entry.Days, out var days);

        return new TimetableSourceItem
        {
            Id = isRoyale ? "arena-royale" : "arena-guildwar",
            Category = "event",
            NameEn = isRoyale ? "Arena: battle royale" : "Arena: guild war",
            NameVi = isRoyale ? "Đấu trường: đấu sinh tồn" : "Đấu trường: bang chiến",
            MapsEn = isRoyale ? "Arena (Lorencia)" : "Arena (Valley of Loren)",
            MapsVi = isRoyale ? "Đấu trường (Lorencia)" : "Đấu trường (Thung lũng Loren)",
            DailyTimes = times,
            AllowedDays = days,
            Duration = TimeSpan.FromMinutes(isRoyale ? 12 : 15),
            ExplicitNextStartUtc = entry.NextStartUtc,
        };
    }

    /// <summary>
    /// Builds a mini game entry whose Id is "event-" plus the lowercased enum name, so BloodCastle
    /// gives "event-bloodcastle". Names, maps and drops come from DescribeMiniGame, and the timing
    /// rules match FromInvasion.
    /// </summary>
    public static TimetableSourceItem FromMiniGame(MiniGameType type, PeriodicTaskConfiguration configuration, GameConfiguration gameConfiguration, DateTime? explicitNextStartUtc = null, bool isLiveNow = false)
    {
        var (nameEn, nameVi, mapsEn, mapsVi, dropsEn, dropsVi) = DescribeMiniGame(type, gameConfiguration);

        return new TimetableSourceItem
        {
            Id = "event-" + type.ToString().ToLowerInvariant(),
            Category = "event",
            NameEn = nameEn,
            NameVi = nameVi,
            MapsEn = mapsEn,
            MapsVi = mapsVi,
            DropsEn = dropsEn,
            DropsVi = dropsVi,
            DailyTimes = configuration.Timetable.ToList(),
            Duration = configuration.TaskDuration > TimeSpan.Zero ? configuration.TaskDuration : TimeSpan.FromMinutes(20),
            ExplicitNextStartUtc = explicitNextStartUtc,
            IsLiveNow = isLiveNow,
        };
    }

    /// <summary>
    /// Builds a world boss entry. Its duration is DespawnMinutes with a floor of one, its next
    /// start comes from the boss schedule in the given time zone, and it is live exactly when an
    /// alive state was passed in.
    /// </summary>
    public static TimetableSourceItem FromWorldBoss(WorldBossDefinition boss, TimeZoneInfo timeZone, DateTime utcNow, GameConfiguration gameConfiguration, WorldBossAliveState? aliveFight = null)
    {
        // A boss map number missing from the game configuration gives "Map #n" in English, and the
        // Vietnamese text then repeats the English text.
        var map = gameConfiguration?.Maps?.FirstOrDefault(m => m.Number == boss.MapNumber);
        var mapEn = map?.Name.GetTranslation(English, fallback: true) ?? $"Map #{boss.MapNumber}";
        var mapVi = map?.Name.GetTranslation(Vietnamese, fallback: true) ?? mapEn;

        var (dropsEn, dropsVi) = DescribeBossRewards(boss, gameConfiguration);

        return new TimetableSourceItem
        {
            Id = "boss-" + boss.Id,
            Category = "boss",
            NameEn = string.IsNullOrWhiteSpace(boss.NameEn) ? boss.Id : boss.NameEn,
            NameVi = string.IsNullOrWhiteSpace(boss.NameVi) ? (string.IsNullOrWhiteSpace(boss.NameEn) ? boss.Id : boss.NameEn) : boss.NameVi,
            MapsEn = mapEn,
            MapsVi = mapVi,
            DropsEn = dropsEn,
            DropsVi = dropsVi,
            DailyTimes = WorldBossSchedule.TimesOfDay(boss),
            AllowedDays = boss.Days?.ToList() ?? [],
            // A boss stays for DespawnMinutes after it spawned.
            Duration = TimeSpan.FromMinutes(Math.Max(1, boss.DespawnMinutes)),
            ExplicitNextStartUtc = WorldBossSchedule.Next(boss, timeZone, utcNow),
            // A live fight ends at its despawn time.
            ExplicitEndsAtUtc = aliveFight?.DespawnAtUtc,
            IsLiveNow = aliveFight is not null,
            BossConfiguration = boss,
        };
    }

    /// <summary>
    /// Reads a public Configuration property by reflection and keeps it only if it is a
    /// PeriodicTaskConfiguration. A missing property, a null value or another type falls back to
    /// the plug-in's default configuration, when it can create one. Type.GetProperty throws
    /// AmbiguousMatchException when the type declares more than one property with that name.
    /// </summary>
    private static PeriodicTaskConfiguration? TryReadTaskConfiguration(IPeriodicTaskPlugIn plugIn)
    {
        // Mini game host plug-ins expose their task configuration as a
        // typed property (KanturuPlugIn.Configuration, LostMapPlugIn...).
        var property = plugIn.GetType().GetProperty("Configuration");
        return property?.GetValue(plugIn) as PeriodicTaskConfiguration
               ?? (plugIn as ISupportDefaultCustomConfiguration)?.CreateDefaultConfig() as PeriodicTaskConfiguration;
    }

    /// <summary>
    /// Same lookup as TryReadTaskConfiguration, but it keeps only invasion configurations. Plug-ins
    /// whose configuration is some other type return null, and CollectFromContext uses that to skip
    /// them.
    /// </summary>
    private static PeriodicInvasionConfiguration? TryReadInvasionConfiguration(IPeriodicTaskPlugIn plugIn)
    {
        var property = plugIn.GetType().GetProperty("Configuration");
        return property?.GetValue(plugIn) as PeriodicInvasionConfiguration
               ?? (plugIn as ISupportDefaultCustomConfiguration)?.CreateDefaultConfig() as PeriodicInvasionConfiguration;
    }

    /// <summary>
    /// Known invasion plug-in type names map to fixed ids and bilingual names. Any other type gets
    /// "invasion-" plus its lowercased type name, with the raw type name in both languages.
    /// Example: a type named FooPlugIn gives "invasion-fooplugin".
    /// </summary>
    private static (string Id, string NameEn, string NameVi) DescribeInvasion(Type plugInType)
    {
        return plugInType.Name switch
        {
            "GoldenInvasionPlugIn" => ("invasion-golden", "Golden Invasion", "Xâm lăng Rồng Vàng / Quái Vàng"),
            "RedDragonInvasionPlugIn" => ("invasion-red-dragon", "Red Dragon Invasion", "Xâm lăng Rồng Đỏ"),
            "WhiteWizardInvasionPlugIn" => ("invasion-white-wizard", "White Wizard Corps", "Phù Thủy Trắng"),
            "RabbitInvasionPlugIn" => ("invasion-rabbits", "Lunar Rabbit Invasion", "Thỏ Ngọc"),
            "SnowmanInvasionPlugIn" => ("invasion-snowmen", "Snowman Invasion", "Người Tuyết & Ông Già Noel"),
            "FindTheGmInvasionPlugIn" => ("invasion-find-gm", "Find the GM", "Truy tìm GM"),
            _ => ("invasion-" + plugInType.Name.ToLowerInvariant(), plugInType.Name, plugInType.Name),
        };
    }

    /// <summary>
    /// Produces comma-separated map names for all maps any mob of the invasion spawns on. With no
    /// spawn maps at all, both strings are empty.
    /// </summary>
    private static (string En, string Vi) DescribeInvasionMaps(PeriodicInvasionConfiguration config, GameConfiguration gameConfiguration)
    {
        // Distinct maps of all spawn points, with fallback names for the
        // classic invasion maps.
        var mapIds = config.Mobs.SelectMany(m => m.MapIds).Distinct().ToList();
        // This early return keeps the map text empty, with no fallback, when the configuration
        // lists no spawn maps.
        if (mapIds.Count == 0)
        {
            return (string.Empty, string.Empty);
        }

        var enNames = new List<string>();
        var viNames = new List<string>();
        var maps = gameConfiguration?.Maps;
        foreach (var mapId in mapIds)
        {
            var map = maps?.FirstOrDefault(m => m.Number == mapId);
            // Fallback names cover a few map numbers only. Any other number that the game
            // configuration does not know becomes "Map #n".
            var fallbackName = mapId switch
            {
                0 => "Lorencia",
                2 => "Devias",
                3 => "Noria",
                7 => "Atlans",
                8 => "Tarkan",
                _ => $"Map #{mapId}",
            };
            enNames.Add(map?.Name.GetTranslation(English, fallback: true) ?? fallbackName);
            // The Vietnamese name falls back to the English translation and then to the fallback
            // name, so it is never null.
            viNames.Add(map?.Name.GetTranslation(Vietnamese, fallback: true) ?? map?.Name.GetTranslation(English, fallback: true) ?? fallbackName);
        }

        // Distinct runs on the names, not the ids, so two map ids that resolve to the same name
        // are shown once.
        return (string.Join(", ", enNames.Distinct()), string.Join(", ", viNames.Distinct()));
    }

    /// <summary>
    /// Collects the active definitions of this mini game type and returns fixed bilingual names,
    /// maps and drops. The map is the entrance map of the first active definition, and drop names
    /// come from rewards across all definitions.
    /// </summary>
    private static (string NameEn, string NameVi, string MapsEn, string MapsVi, string DropsEn, string DropsVi) DescribeMiniGame(MiniGameType type, GameConfiguration gameConfiguration)
    {
        // A null game configuration or definition list gives an empty list, so map and drops then
        // come out as per-type fallbacks and empty text.
        var definitions = gameConfiguration?.MiniGameDefinitions?.Where(d => d.IsActive && d.Type == type).ToList() ?? new List<MiniGameDefinition>();

        // Entrance map of the first active definition.
        var entry = definitions.FirstOrDefault();
        var mapEn = entry?.Entrance?.Map?.Name.GetTranslation(English, fallback: true);
        // The Vietnamese map name falls back to the English one before the per-type fallback is
        // applied.
        var mapVi = entry?.Entrance?.Map?.Name.GetTranslation(Vietnamese, fallback: true) ?? mapEn;

        // First four distinct reward items of all definitions.
        var drops = definitions
            .SelectMany(definition => definition.Rewards)
            .SelectMany(reward => reward.ItemReward?.PossibleItems ?? Enumerable.Empty<ItemDefinition>())
            .Where(item => item.IsActive)
            .Distinct()
            .Take(4)
            .ToArray();
        // Up to four distinct active reward items, joined with commas. With no item rewards, the
        // text is empty in both languages.
        var dropsEn = string.Join(", ", drops.Select(item => item.Name.GetTranslation(English, fallback: true)));
        var dropsVi = string.Join(", ", drops.Select(item => item.Name.GetTranslation(Vietnamese, fallback: true)));

        // A known type with no entrance map gets a fixed map hint. Types not listed use the enum
        // name as both names and a generic map text.
        return type switch
        {
            MiniGameType.BloodCastle => (
                "Blood Castle", "Huyết Lâu (Blood Castle)",
                mapEn ?? "Blood Castle (enter via Spirit Archangel in Devias)",
                mapVi ?? "Huyết Lâu (vào qua Thiên Sứ ở Devias)",
                dropsEn, dropsVi),
            MiniGameType.DevilSquare => (
                "Devil Square", "Quảng Trường Quỷ (Devil Square)",
                mapEn ?? "Devil Square (enter via Charon in Noria)",
                mapVi ?? "Quảng Trường Quỷ (vào qua Charon ở Noria)",
                dropsEn, dropsVi),
            MiniGameType.ChaosCastle => (
                "Chaos Castle", "Hỗn Nguyên Lâu (Chaos Castle)",
                mapEn ?? "Chaos Castle (use Armor of Guardsman)",
                mapVi ?? "Hỗn Nguyên Lâu (dùng Giáp Hộ Vệ)",
                dropsEn, dropsVi),
            MiniGameType.IllusionTemple => (
                "Illusion Temple", "Bạch Long Điện (Illusion Temple)",
                mapEn ?? "Illusion Temple (Mirage in Devias)",
                mapVi ?? "Bạch Long Điện (Mirage ở Devias)",
                dropsEn, dropsVi),
            MiniGameType.NightmareOfTheKanturu => (
                "Kanturu / Nightmare", "Tháp Tinh Luyện Kanturu",
                mapEn ?? "Kanturu Remains -> Refinery Tower",
                mapVi ?? "Kanturu Di Tích -> Tháp Tinh Luyện",
                dropsEn, dropsVi),
            _ => (type.ToString(), type.ToString(), mapEn ?? "Event Map", mapVi ?? "Bản đồ sự kiện", dropsEn, dropsVi),
        };
    }

    /// <summary>
    /// Summarizes the six reward tiers of a boss. Null tiers are skipped, and the same summary text
    /// is returned for both languages.
    /// </summary>
    private static (string En, string Vi) DescribeBossRewards(WorldBossDefinition boss, GameConfiguration gameConfiguration)
    {
        var rewards = new[] { boss.Top1, boss.Top2, boss.Top3, boss.Top10, boss.Participation, boss.LastHit };
        // Coin rewards are formatted as "<coins> <type>", deduplicated, and limited to three.
        // Example: Top1 100 and Top2 50 of one type give "100 <type> / 50 <type>". Tiers with zero
        // coins add nothing.
        var coinParts = rewards.Where(t => t is not null && t.Coins > 0)
            .Select(t => $"{t.Coins} {t.CoinType}").Distinct().Take(3).ToList();
        var itemParts = new List<string>();
        // Items are looked up by group and number in the game configuration. A tier with a null
        // item list contributes no items.
        foreach (var item in rewards.Where(t => t is not null).SelectMany(t => t.Items ?? new List<MissionItemReward>()))
        {
            var def = gameConfiguration?.Items?.FirstOrDefault(i => i.Group == item.Group && i.Number == item.Number);
            var name = def?.Name.GetTranslation(English, fallback: true);
            if (!string.IsNullOrWhiteSpace(name))
            {
                // A known item with a positive level is shown with "+level", and the name always
                // comes from the English translation.
                itemParts.Add(item.Level > 0 ? $"{name} +{item.Level}" : name);
            }
            else
            {
                // Unknown items are shown by group and number, so each item still appears in the
                // text.
                itemParts.Add($"Item {item.Group}:{item.Number}");
            }
        }

        var parts = new List<string>();
        if (coinParts.Count > 0)
        {
            parts.Add(string.Join(" / ", coinParts));
        }
        if (itemParts.Count > 0)
        {
            // Only the first four distinct item texts are kept, after coin parts and item parts
            // have been built separately.
            parts.Add(string.Join(", ", itemParts.Distinct().Take(4)));
        }

        // With no coins and no items, a fixed generic bilingual text is returned. Otherwise the
        // coin and item parts are joined with a middle dot.
        return parts.Count == 0
            ? ("Rank coins, Zen & Hunt points", "Xu theo hạng, Zen & Điểm săn boss")
            : (string.Join(" · ", parts),
               string.Join(" · ", parts));
    }

    /// <summary>
    /// Parses daily times in exact two-digit "HH:mm" form after trimming, and drops any entry that
    /// fails. Example: " 08:30 " is kept, while "8:30", "25:00" or null are dropped. Order and
    /// duplicates are kept.
    /// </summary>
    internal static List<TimeOnly> ParseDailyTimes(IEnumerable<string> raws) => raws
        .Select(raw => TimeOnly.TryParseExact(raw?.Trim(), "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var time)
            ? (TimeOnly?)time
            : null)
        .Where(t => t.HasValue)
        .Select(t => t!.Value)
        .ToList();
}
