/*
 * Runs a set of timed Season 9 map events, plus a boss and an NPC hook, from one plug-in instance.
 * Each periodic tick is throttled and guarded against re-entry. It first removes monsters of
 * events whose deadline has passed, then spawns queued Uruk guards, then starts any event whose
 * daily slot the store lets it claim. The deadline map and the spawned-monster map, both keyed by
 * event key, are the shared state that ties starting, live checks, chat-command warps and cleanup
 * together. Rewards go through coin grants and a persistent reward ledger, with a JSON store as
 * fallback; queued rewards are handed out when the player enters the world.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns.EventRewards;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.S6Events;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineEvents;

/// <summary>
/// Season 9 Events PlugIn
///
/// Automated, schedule-driven Season 9 events:
///
/// 1. Acheron Guardian   — obelisks with guardians spawn on the obelisk maps.
/// 2. Arca Battle        — obelisks with Arca Battle monsters spawn on the obelisk maps.
/// 3. Chaos Castle Survival — survival monsters spawn in the castle map.
/// 4. Tormented Square   — round-based survival waves.
/// 5. Invasion Manager   — configurable server-wide invasions.
///
/// Hitting Lord Silvester on Uruk Mountain summons elemental guards, killing him grants a
/// reward, and Element Master Adniel mixes Trophy of Battle into a booty reward.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.SeasonNineEventsPlugIn_Name),
    Description = nameof(PlugInResources.SeasonNineEventsPlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("E4A92C61-8B3F-4D1A-A52C-9F04E7B62109")]
public sealed class SeasonNineEventsPlugIn : IPeriodicTaskPlugIn, IAttackableGotHitPlugIn,
    IAttackableGotKilledPlugIn, IPlayerStateChangedPlugIn, IPlayerTalkToNpcPlugIn,
    ISupportCustomConfiguration<SeasonNineEventsConfiguration>, ISupportDefaultCustomConfiguration,
    IDisabledByDefault
{
    #region Fields

    /// <summary>
    /// Ledger kind shared by every reward this plug-in queues. It is also an input when reward ids
    /// are derived, so queueing, migration and delivery must all use the same value.
    /// </summary>
    internal const string WaitingRewardKind = "s9-event-reward";
    /// <summary>
    /// Passed to the coin granter as the grant source on every coin reward.
    /// </summary>
    public const string GrantedBy = "RENVOLOR S9 Events";
    /// <summary>
    /// Compared with the monster definition number in both the hit and the kill handlers.
    /// </summary>
    private const short LordSilvesterNumber = 673;
    private const short TrophyOfBattleGroup = 13;
    private const short TrophyOfBattleNumber = 147;
    /// <summary>
    /// Compared with the talking NPC's definition number before the trophy mix runs.
    /// </summary>
    private const short ElementMasterAdnielNpc = 582;

    /// <summary>
    /// Deadline per event key: "acheron", "arca", "ccs", "tsquare", "uruk-guards" and
    /// "invasion:&lt;id&gt;". IsEventLive reads it, and CleanupExpiredEventsAsync removes entries
    /// once their time has passed.
    /// </summary>
    private readonly ConcurrentDictionary<string, DateTime> _activeDeadlinesUtc =
        new(StringComparer.Ordinal);

    /// <summary>
    /// Monsters spawned under each event key. CleanupExpiredEventsAsync removes the whole list when
    /// that key's deadline expires. The lists themselves are plain Lists, so additions lock on the
    /// list.
    /// </summary>
    private readonly ConcurrentDictionary<string, List<Monster>> _spawnedMobsByEvent =
        new(StringComparer.Ordinal);

    /// <summary>
    /// Filled by the synchronous hit handler, which cannot await a spawn. Drained on the next
    /// scheduler pass that gets past the throttle.
    /// </summary>
    private readonly ConcurrentQueue<(GameMap Map, byte X, byte Y)> _pendingUrukSpawns = new();
    /// <summary>
    /// Set to 1 while a scheduler pass runs and back to 0 afterwards. It is only changed with
    /// Interlocked.Exchange.
    /// </summary>
    private int _tickRunning;
    /// <summary>
    /// MinValue lets the first pass, and any pass after ForceStart, skip the 5-second wait.
    /// </summary>
    private DateTime _lastTickUtc = DateTime.MinValue;
    /// <summary>
    /// Opened lazily by GetStore from the FileName of the first configuration it sees. It is kept
    /// after that, so a later FileName change does not reopen it.
    /// </summary>
    private SeasonNineEventsStore? _store;

    #endregion
    #region Public properties

    /// <summary>
    /// Handlers read this once into a local and return early when it is null or has Enabled set to
    /// false.
    /// </summary>
    public SeasonNineEventsConfiguration? Configuration { get; set; }

    /// <summary>
    /// A key that has no deadline, or whose deadline has passed, reads as not live. This holds even
    /// before cleanup removes the entry, so live checks do not depend on the throttle.
    /// </summary>
    public bool IsEventLive(string eventKey) =>
        _activeDeadlinesUtc.TryGetValue(eventKey, out var deadline) && DateTime.UtcNow < deadline;

    /// <summary>
    /// Returns null when the plug-in is not active in this context. Callers use that as the
    /// disabled signal.
    /// </summary>
    public static SeasonNineEventsPlugIn? Get(IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>()
            .OfType<SeasonNineEventsPlugIn>().FirstOrDefault();

    /// <summary>
    /// Manually launch one event NOW (GM order, bypassing the daily schedule and the day
    /// filters). Returns <c>Ok</c>, <c>Disabled</c>, <c>SeasonMismatch</c> or <c>AlreadyRunning</c>.
    /// </summary>
    public static async ValueTask<string> TriggerEventNowAsync(
        IEnumerable<IGameContext> gameContexts, string eventKey)
    {
        // Only the first context with an active, enabled plug-in is acted on. The method returns
        // from inside the loop, so later contexts are never tried.
        foreach (var gameContext in gameContexts)
        {
            var plugIn = Get(gameContext);
            var cfg = plugIn?.Configuration;
            if (plugIn is null || cfg is not { Enabled: true })
            {
                continue;
            }

            // A season mismatch ends the call at once instead of moving on to the next context.
            if (cfg.SeasonNineOnly && !RenvolorSeasonInstance.IsSeasonNine)
            {
                return "SeasonMismatch";
            }

            if (plugIn.IsEventLive(eventKey))
            {
                return "AlreadyRunning";
            }

            // manual: true makes StartEventByKeyAsync ignore the per-event Enabled flags, so a GM
            // can run an event that is switched off in the schedule.
            return await plugIn.StartEventByKeyAsync(gameContext, cfg, eventKey, manual: true)
                .ConfigureAwait(false);
        }

        // Reached when the sequence is empty or no context had an enabled plug-in.
        return "Disabled";
    }

    #endregion

    #region Methods

    /// <summary>
    /// Fresh defaults used when no stored configuration exists.
    /// </summary>
    public object? CreateDefaultConfig() => new SeasonNineEventsConfiguration();

    /// <summary>
    /// Resets the throttle so the next scheduler pass runs immediately instead of after
    /// the 5-second throttle window.
    /// </summary>
    public void ForceStart() => _lastTickUtc = DateTime.MinValue;

    /// <summary>
    /// Scheduler entry. It does real work at most once every 5 seconds and never runs two passes at
    /// the same time.
    /// </summary>
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var cfg = Configuration;
        if (cfg is not { Enabled: true })
        {
            return;
        }
        if (cfg.SeasonNineOnly && !RenvolorSeasonInstance.IsSeasonNine)
        {
            return;
        }

        var nowUtc = DateTime.UtcNow;
        // Example: when the host calls this every second, roughly one call in five gets past this
        // check.
        if (nowUtc - _lastTickUtc < TimeSpan.FromSeconds(5))
        {
            return;
        }

        // The timestamp is written before the re-entry guard. A call that is then rejected as
        // overlapping still pushes the next allowed pass 5 seconds ahead.
        _lastTickUtc = nowUtc;
        // Exchange returns the previous value. 1 means another pass still holds the flag, so this
        // call leaves without touching it.
        if (Interlocked.Exchange(ref _tickRunning, 1) == 1)
        {
            return;
        }

        try
        {
            // Cleanup has to come before any start. A restarted event writes a new, later deadline
            // under the same key. If cleanup ran afterwards, the old monsters would never expire
            // and would stay in the same bucket as the new ones.
            await CleanupExpiredEventsAsync(gameContext, nowUtc).ConfigureAwait(false);

            // Each queued hit position gets its own guard spawn, awaited in order.
            while (_pendingUrukSpawns.TryDequeue(out var pending))
            {
                await SpawnUrukGuardsAsync(gameContext, pending.Map, cfg, pending.X, pending.Y)
                    .ConfigureAwait(false);
            }

            var store = GetStore(cfg);

            if (cfg.AcheronGuardianEnabled)
            {
                // Returns the slot that is due for these daily times, time zone and active days,
                // or null when none is due. The start runs only when the store also accepts a
                // claim on that slot under the "acheron" key.
                var due = SeasonNineEventsEngine.ResolveDueScheduleSlot(
                    cfg.AcheronGuardianDailyTimes, cfg.TimeZone, nowUtc,
                    cfg.AcheronGuardianActiveDays);
                if (due is not null && store.TryClaimScheduleSlot("acheron", due))
                {
                    await StartEventByKeyAsync(gameContext, cfg, "acheron", manual: false)
                        .ConfigureAwait(false);
                }
            }

            if (cfg.ArcaBattleEnabled)
            {
                // Same pattern as Acheron, claimed under the "arca" key and filtered by Arca
                // Battle's own active days.
                var due = SeasonNineEventsEngine.ResolveDueScheduleSlot(
                    cfg.ArcaBattleDailyTimes, cfg.TimeZone, nowUtc,
                    cfg.ArcaBattleActiveDays);
                if (due is not null && store.TryClaimScheduleSlot("arca", due))
                {
                    await StartEventByKeyAsync(gameContext, cfg, "arca", manual: false)
                        .ConfigureAwait(false);
                }
            }

            if (cfg.ChaosCastleSurvivalEnabled)
            {
                // No active-days argument is passed for Chaos Castle Survival, so only the daily
                // times decide.
                var due = SeasonNineEventsEngine.ResolveDueScheduleSlot(
                    cfg.ChaosCastleSurvivalDailyTimes, cfg.TimeZone, nowUtc);
                if (due is not null && store.TryClaimScheduleSlot("ccs", due))
                {
                    await StartEventByKeyAsync(gameContext, cfg, "ccs", manual: false)
                        .ConfigureAwait(false);
                }
            }

            if (cfg.TormentedSquareEnabled)
            {
                // Tormented Square is resolved without a day filter as well, and claimed under
                // "tsquare".
                var due = SeasonNineEventsEngine.ResolveDueScheduleSlot(
                    cfg.TormentedSquareDailyTimes, cfg.TimeZone, nowUtc);
                if (due is not null && store.TryClaimScheduleSlot("tsquare", due))
                {
                    await StartEventByKeyAsync(gameContext, cfg, "tsquare", manual: false)
                        .ConfigureAwait(false);
                }
            }

            if (cfg.InvasionManagerEnabled)
            {
                // Entries need a non-blank Id because both the slot key and the deadline key are
                // built from it.
                foreach (var entry in cfg.Invasions.Where(
                             static i => i.Enabled && !string.IsNullOrWhiteSpace(i.Id)))
                {
                    // The active-days parameter is left null; each invasion supplies its own
                    // DayOfWeek as the last argument instead.
                    var due = SeasonNineEventsEngine.ResolveDueScheduleSlot(
                        entry.DailyTimes, cfg.TimeZone, nowUtc, null, entry.DayOfWeek);
                    // The slot key "invasion:" + Id is the same string StartInvasionAsync uses as
                    // its deadline and bucket key.
                    if (due is not null && store.TryClaimScheduleSlot("invasion:" + entry.Id, due))
                    {
                        await StartInvasionAsync(gameContext, cfg, entry).ConfigureAwait(false);
                    }
                }
            }
        }
        finally
        {
            // Resetting in finally means an exception in any step does not leave the flag at 1,
            // which would block every later pass.
            Interlocked.Exchange(ref _tickRunning, 0);
        }
    }

    #endregion
    #region Events

    /// <summary>
    /// Runs inside the hit path without awaiting anything. It only records where to spawn guards
    /// and leaves the spawning to the scheduler.
    /// </summary>
    public void AttackableGotHit(IAttackable attackable, IAttacker attacker, HitInfo hitInfo)
    {
        var cfg = Configuration;
        if (cfg is not { Enabled: true, UrukMountainBossGuardsEnabled: true })
        {
            return;
        }

        if (cfg.SeasonNineOnly && !RenvolorSeasonInstance.IsSeasonNine)
        {
            return;
        }

        // Only Lord Silvester counts, and only when he stands on map 100 or 101.
        if (attackable is Monster monster
            && monster.Definition.Number == LordSilvesterNumber
            && monster.CurrentMap is { Definition.Number: 100 or 101 })
        {
            var store = GetStore(cfg);
            var utcNow = DateTime.UtcNow;
            // The guard spawn is queued only when the store grants the cooldown claim for this
            // moment and the configured number of seconds. Hits inside that window add nothing.
            if (store.TryClaimUrukGuardCooldown(utcNow, cfg.UrukMountainGuardCooldownSeconds))
            {
                // The position is captured at hit time. Guards appear there on a later scheduler
                // pass even if the boss has moved by then.
                _pendingUrukSpawns.Enqueue((monster.CurrentMap, monster.Position.X, monster.Position.Y));
            }
        }
    }

    /// <summary>
    /// Rewards the player who lands the killing blow on Lord Silvester and records the kill in
    /// history.
    /// </summary>
    public async ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker killer)
    {
        var cfg = Configuration;
        if (cfg is not { Enabled: true } || cfg.SeasonNineOnly && !RenvolorSeasonInstance.IsSeasonNine)
        {
            return;
        }

        // A killer that is not a Player gets no reward and leaves no history entry.
        if (killed is Monster monster && monster.Definition.Number == LordSilvesterNumber
            && killer is Player player)
        {
            // The "Hero" fallback flows into both the reward record and the history summary.
            var charName = player.SelectedCharacter?.Name ?? "Hero";
            var login = player.Account?.LoginName ?? string.Empty;
            // Item group -1 means DeliverRewardAsync skips the item part, so only Zen and coins
            // can be paid. A new Guid in the reference makes each kill's reward id distinct.
            await DeliverRewardAsync(player.GameContext, player, login, charName,
                    cfg.UrukMountainBossRewardZen, cfg.UrukMountainBossRewardCoins,
                    cfg.UrukMountainBossRewardCoinType, -1, 0, 0, 0,
                    "Lord Silvester (Uruk Mountain) Slain",
                    "Tiêu Diệt Chúa Tể Silvester (Núi Uruk)", cfg, $"s9-uruk-{Guid.NewGuid():N}")
                .ConfigureAwait(false);
            GetStore(cfg).RecordHistory(new S9EventHistoryEntry
            {
                EventKey = "uruk", EventName = "Lord Silvester (Uruk Mountain)", CompletedAtUtc = DateTime.UtcNow,
                Summary = $"{charName} defeated Lord Silvester", Count = 1
            });
        }
    }

    /// <summary>Element Master Adniel — mix a Trophy of Battle into Trophy of Booty Mix.</summary>
    public async ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc,
        NpcTalkEventArgs eventArgs)
    {
        // When another plug-in has already handled the talk, nothing is consumed or rolled.
        if (eventArgs.HasBeenHandled)
        {
            return;
        }

        var cfg = Configuration;
        if (cfg is not { Enabled: true } || cfg.SeasonNineOnly && !RenvolorSeasonInstance.IsSeasonNine
                                         || npc.Definition is null)
        {
            return;
        }

        if (npc.Definition.Number != ElementMasterAdnielNpc)
        {
            return;
        }

        // Exactly one trophy is consumed per talk. The whole stacked count is still read first,
        // because it feeds the rate.
        const int required = 1;
        var available = S6EventsEngine.CountStackedItems(player.Inventory,
            TrophyOfBattleGroup, TrophyOfBattleNumber);
        // When the count is too low or consumption fails, the method returns with the event
        // unhandled, so normal NPC dialog can continue.
        if (available < required
            || !await S6EventsEngine.TryConsumeStackedItemsAsync(player,
                    TrophyOfBattleGroup, TrophyOfBattleNumber, required)
                .ConfigureAwait(false))
        {
            return;
        }

        // The rate comes from the stacked count before the trophy is consumed and from the
        // configured base and add rates.
        var rate = SeasonNineEventsEngine.CalculateTrophyOfBattleMixRate(
            available, cfg.ArcaBattleTrophyMixBaseRateLow, cfg.ArcaBattleTrophyMixBaseRateMid,
            cfg.ArcaBattleTrophyMixBaseRateHigh, cfg.ArcaBattleTrophyMixAddRate);
        // The rate is compared with a roll starting at 0 and bounded by 100, so it works as a
        // percent, which is also how the messages show it.
        var succeeded = Rand.NextInt(0, 100) < rate;
        if (succeeded)
        {
            // On success the player gets a fixed 1,000,000 Zen, 20 coins of the Arca winner coin
            // type, and one level-0 item of group 14, number 14.
            await DeliverRewardAsync(player.GameContext, player,
                    player.Account?.LoginName ?? string.Empty, player.SelectedCharacter?.Name ?? string.Empty,
                    1_000_000u, 20, cfg.ArcaBattleWinnerCoinType, 14, 14, 0, 1,
                    "Trophy of Battle Booty Mix", "Hợp Thành Chiến Lợi Phẩm Arca", cfg,
                    $"s9-bootymix-{Guid.NewGuid():N}")
                .ConfigureAwait(false);
            await SendLocalizedBlueAsync(player,
                    $"Trophy of Battle Booty Mix succeeded ({rate}%)!",
                    $"Hợp thành Chiến Lợi Phẩm Arca thành công ({rate}%)!")
                .ConfigureAwait(false);
        }
        else
        {
            await SendLocalizedBlueAsync(player,
                    $"Trophy of Battle Booty Mix failed ({rate}%).",
                    $"Hợp thành Chiến Lợi Phẩm Arca thất bại ({rate}%).").ConfigureAwait(false);
        }

        // Only reached after a trophy was taken. Marking the event handled and closing the dialog
        // stops other handlers and the default dialog from also acting on this talk.
        eventArgs.HasBeenHandled = true;
        eventArgs.LeavesDialogOpen = false;
    }

    /// <summary>
    /// Entering the world is when rewards that were queued while the player was offline or had a
    /// full bag get delivered.
    /// </summary>
    public async ValueTask PlayerStateChangedAsync(Player player, State previousState,
        State currentState)
    {
        var cfg = Configuration;
        if (cfg is not { Enabled: true } || currentState != PlayerState.EnteredWorld)
        {
            return;
        }

        // An account without a login name cannot own ledger rows, so there is nothing to look up.
        if (string.IsNullOrWhiteSpace(player.Account?.LoginName))
        {
            return;
        }

        await DeliverWaitingGoodsAsync(player, cfg, announce: true).ConfigureAwait(false);
    }

    /// <summary>
    /// Static entry for chat commands. When the plug-in is not active, it shows the caller's own
    /// disabled text in Vietnamese or English.
    /// </summary>
    public static async ValueTask ExecuteChatCommandAsync(Player player, string eventKey,
        string disabledEn, string disabledVi)
    {
        var plugIn = Get(player.GameContext);
        if (plugIn is null)
        {
            var vi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi",
                StringComparison.OrdinalIgnoreCase);
            await player.ShowBlueMessageAsync(vi ? disabledVi : disabledEn).ConfigureAwait(false);
            return;
        }

        await plugIn.HandleEventCommandAsync(player, eventKey).ConfigureAwait(false);
    }

    #endregion

    #region Private members

    /// <summary>
    /// Starts one event and reports "Ok" or "Disabled". Scheduled starts pass manual false, so they
    /// respect each event's Enabled flag.
    /// </summary>
    private async ValueTask<string> StartEventByKeyAsync(IGameContext gameContext,
        SeasonNineEventsConfiguration cfg, string eventKey, bool manual)
    {
        // Invasion keys come only from manual triggers. The Id is matched case-insensitively, and
        // the entry's own Enabled flag is not checked here.
        if (eventKey.StartsWith("invasion:", StringComparison.Ordinal))
        {
            var invId = eventKey["invasion:".Length..];
            var invEntry = cfg.Invasions.FirstOrDefault(i =>
                string.Equals(i.Id, invId, StringComparison.OrdinalIgnoreCase));
            if (invEntry is null)
            {
                return "Disabled";
            }

            await StartInvasionAsync(gameContext, cfg, invEntry).ConfigureAwait(false);
            return "Ok";
        }

        switch (eventKey)
        {
            case "acheron":
            {
                // A scheduled start of a disabled event stops here. A manual start goes through
                // regardless.
                if (!cfg.AcheronGuardianEnabled && !manual)
                {
                    return "Disabled";
                }

                // The deadline is set before spawning, so the event already reads as live while
                // monsters are placed. Clamp example: 0 becomes 1 minute, 300 becomes 120.
                _activeDeadlinesUtc["acheron"] = DateTime.UtcNow.AddMinutes(
                    Math.Clamp(cfg.AcheronGuardianDurationMinutes, 1, 120));

                // At each obelisk whose map loads, the obelisk monster is spawned, plus one each
                // of the first three guardian ids, all on the obelisk's tile.
                foreach (var obelisk in SeasonNineEventsEngine.AcheronObelisks)
                {
                    var map = await gameContext.GetMapAsync((ushort)obelisk.MapNumber, true)
                        .ConfigureAwait(false);
                    if (map is null)
                    {
                        continue;
                    }

                    await SpawnEventMobsAsync(gameContext, map, "acheron",
                        obelisk.MonsterNumber, 1, obelisk.X, obelisk.Y).ConfigureAwait(false);
                    foreach (var id in SeasonNineEventsEngine.AcheronGuardianMonsterIds.Take(3))
                    {
                        await SpawnEventMobsAsync(gameContext, map, "acheron",
                                id, 1, obelisk.X, obelisk.Y)
                            .ConfigureAwait(false);
                    }
                }

                await BroadcastGoldenAsync(gameContext,
                        "[Acheron Guardian] Obelisks are under attack! Defend Alkmaar & Debenter (/acheron)!",
                        "[Hộ Vệ Acheron] Tháp Ánh Sáng đang bị tấn công! Hãy bảo vệ Alkmaar & Debenter (/acheron)!")
                    .ConfigureAwait(false);
                // The history Count is a fixed 3 rather than a count of spawned monsters.
                GetStore(cfg).RecordHistory(new S9EventHistoryEntry
                {
                    EventKey = "acheron", EventName = "Acheron Guardian", CompletedAtUtc = DateTime.UtcNow,
                    Summary = "Started", Count = 3
                });
                return "Ok";
            }

            case "arca":
            {
                if (!cfg.ArcaBattleEnabled && !manual)
                {
                    return "Disabled";
                }

                // Clamped to 1–120 minutes, the same range as Acheron.
                _activeDeadlinesUtc["arca"] = DateTime.UtcNow.AddMinutes(
                    Math.Clamp(cfg.ArcaBattleDurationMinutes, 1, 120));

                // Walks the same obelisk list as Acheron, but adds two of each of the first three
                // Arca Battle monster ids.
                foreach (var obelisk in SeasonNineEventsEngine.AcheronObelisks)
                {
                    var map = await gameContext.GetMapAsync((ushort)obelisk.MapNumber, true)
                        .ConfigureAwait(false);
                    if (map is null)
                    {
                        continue;
                    }

                    await SpawnEventMobsAsync(gameContext, map, "arca", obelisk.MonsterNumber, 1,
                            obelisk.X, obelisk.Y)
                        .ConfigureAwait(false);
                    foreach (var id in SeasonNineEventsEngine.ArcaBattleMonsterIds.Take(3))
                    {
                        await SpawnEventMobsAsync(gameContext, map, "arca", id, 2, obelisk.X, obelisk.Y)
                            .ConfigureAwait(false);
                    }
                }

                await BroadcastGoldenAsync(gameContext,
                        "[Arca Battle] Guild elemental war has begun! Enter via /arcabattle!",
                        "[Chiến Trường Arca] Đại chiến Guild nguyên tố đã bắt đầu! Vào bằng /arcabattle!")
                    .ConfigureAwait(false);
                GetStore(cfg).RecordHistory(new S9EventHistoryEntry
                {
                    EventKey = "arca", EventName = "Arca Battle", CompletedAtUtc = DateTime.UtcNow,
                    Summary = "Started", Count = 3
                });
                return "Ok";
            }

            case "ccs":
            {
                if (!cfg.ChaosCastleSurvivalEnabled && !manual)
                {
                    return "Disabled";
                }

                // Clamped to 1–60 minutes, tighter than the other events.
                _activeDeadlinesUtc["ccs"] = DateTime.UtcNow.AddMinutes(
                    Math.Clamp(cfg.ChaosCastleSurvivalDurationMinutes, 1, 60));

                // Each survival monster id gets 15 copies on map 97. No coordinates are passed, so
                // every copy lands on its own random walkable tile.
                var map = await gameContext.GetMapAsync(97, true).ConfigureAwait(false);
                if (map is not null)
                {
                    foreach (var id in SeasonNineEventsEngine.ChaosCastleSurvivalMonsterIds)
                    {
                        await SpawnEventMobsAsync(gameContext, map, "ccs", id, 15)
                            .ConfigureAwait(false);
                    }
                }

                await BroadcastGoldenAsync(gameContext,
                        $"[Chaos Castle Survival] Portal is OPEN (Lv.{cfg.ChaosCastleSurvivalMinLevel}+)! Type /ccs to enter!",
                        $"[Hỗn Nguyên Lâu Sinh Tồn] Cổng đã MỞ (Cấp {cfg.ChaosCastleSurvivalMinLevel}+)! Gõ /ccs để tham gia!")
                    .ConfigureAwait(false);
                GetStore(cfg).RecordHistory(new S9EventHistoryEntry
                {
                    EventKey = "ccs", EventName = "Chaos Castle Survival", CompletedAtUtc = DateTime.UtcNow,
                    Summary = "Started", Count = 30
                });
                return "Ok";
            }

            case "tsquare":
            {
                if (!cfg.TormentedSquareEnabled && !manual)
                {
                    return "Disabled";
                }

                // Duration is round minutes times the clamped round count, but never under 5.
                // Examples: 10 × 3 = 30 minutes, while 2 × 1 = 2 is raised to 5.
                var rounds = Math.Max(5, cfg.TormentedSquareRoundMinutes
                                         * Math.Clamp(cfg.TormentedSquareRoundsCount, 1, 15));
                _activeDeadlinesUtc["tsquare"] = DateTime.UtcNow.AddMinutes(rounds);
                var map = await gameContext.GetMapAsync(102, true).ConfigureAwait(false);
                if (map is not null)
                {
                    // Only the first round's monster is spawned, 20 copies at random tiles. No
                    // other rounds are spawned in this file.
                    var firstRound = SeasonNineEventsEngine.TormentedSquareRounds[0];
                    await SpawnEventMobsAsync(gameContext, map, "tsquare",
                        firstRound.MonsterNumber, 20).ConfigureAwait(false);
                }

                await BroadcastGoldenAsync(gameContext,
                        "[Tormented Square] Survival waves OPEN! Form a party and type /tsquare!",
                        "[Quảng Trường Đau Khổ] Chiến trường sinh tồn ĐÃ MỞ! Lập tổ đội và gõ /tsquare!")
                    .ConfigureAwait(false);
                GetStore(cfg).RecordHistory(new S9EventHistoryEntry
                {
                    EventKey = "tsquare", EventName = "Tormented Square", CompletedAtUtc = DateTime.UtcNow,
                    Summary = "Started", Count = 20
                });
                return "Ok";
            }

            // Reachable only through a manual trigger. It spawns guards on map 100 around tile
            // 130,114 and does not check UrukMountainBossGuardsEnabled.
            case "uruk":
            {
                var map = await gameContext.GetMapAsync(100, true).ConfigureAwait(false);
                if (map is null)
                {
                    return "Disabled";
                }

                await SpawnUrukGuardsAsync(gameContext, map, cfg, 130, 114).ConfigureAwait(false);
                return "Ok";
            }

            default:
                return "Disabled";
        }
    }

    /// <summary>
    /// The deadline, the bucket and the history entry all share the key "invasion:" + Id, so
    /// cleanup removes the invasion's monsters once its 1–120 minute duration ends.
    /// </summary>
    private async ValueTask StartInvasionAsync(IGameContext gameContext,
        SeasonNineEventsConfiguration cfg, S9InvasionScheduleEntry entry)
    {
        var eventKey = "invasion:" + entry.Id;
        _activeDeadlinesUtc[eventKey] = DateTime.UtcNow.AddMinutes(
            Math.Clamp(entry.DurationMinutes, 1, 120));
        var spawnedTotal = 0;
        foreach (var mapNumber in entry.MapNumbers)
        {
            // A map number that cannot be loaded is skipped and adds nothing to the total.
            var map = await gameContext.GetMapAsync((ushort)mapNumber, true).ConfigureAwait(false);
            if (map is null)
            {
                continue;
            }

            await SpawnEventMobsAsync(gameContext, map, eventKey, entry.MonsterNumber,
                entry.MobCount).ConfigureAwait(false);
            // Adds the requested MobCount per loaded map, not the number SpawnEventMobsAsync
            // actually placed.
            spawnedTotal += entry.MobCount;
        }

        await BroadcastGoldenAsync(gameContext,
            $"[Invasion] {entry.NameEn} has started across {entry.MapNumbers.Count} map(s)!",
            $"[Xâm Lăng] {entry.NameVi} đã xuất hiện tại {entry.MapNumbers.Count} bản đồ!").ConfigureAwait(false);
        GetStore(cfg).RecordHistory(new S9EventHistoryEntry
        {
            EventKey = eventKey, EventName = entry.NameEn, CompletedAtUtc = DateTime.UtcNow,
            Summary = "Invasion Started", Count = spawnedTotal
        });
    }

    /// <summary>
    /// Spawns each Uruk guard id around one center tile and gives the "uruk-guards" key a fixed
    /// 15-minute lifetime.
    /// </summary>
    private async ValueTask SpawnUrukGuardsAsync(IGameContext gameContext, GameMap map,
        SeasonNineEventsConfiguration cfg, byte centerX, byte centerY)
    {
        // Per-type count is SpawnCount / 3 + 1, clamped to 1–5. Examples: 9 gives 4, 0 gives 1,
        // and 20 gives 7, which is clamped to 5.
        var countPerType = Math.Clamp(cfg.UrukMountainGuardSpawnCount / 3 + 1, 1, 5);
        foreach (var id in SeasonNineEventsEngine.UrukMountainGuardMonsterIds)
        {
            await SpawnEventMobsAsync(gameContext, map, "uruk-guards", id,
                (ushort)countPerType, centerX, centerY).ConfigureAwait(false);
        }

        // Set after spawning. Every call pushes the single deadline to now plus 15 minutes, so
        // guards from earlier triggers stay in the same bucket until the latest deadline passes.
        _activeDeadlinesUtc["uruk-guards"] = DateTime.UtcNow.AddMinutes(15);
        await BroadcastGoldenAsync(gameContext,
            "[Uruk Mountain] Lord Silvester has summoned Elemental Guards (678-680)!",
            "[Núi Uruk] Chúa Tể Silvester đã triệu hồi Hộ Vệ Nguyên Tố (678-680)!").ConfigureAwait(false);
    }

    /// <summary>
    /// Places count monsters one by one and records each under eventKey so cleanup can remove them
    /// later.
    /// </summary>
    private async ValueTask SpawnEventMobsAsync(IGameContext gameContext, GameMap gameMap,
        string eventKey, short monsterNumber, ushort count,
        byte? x = null, byte? y = null)
    {
        // An unknown monster number returns quietly, spawning nothing and creating no bucket.
        var definition = gameContext.Configuration.Monsters
            .FirstOrDefault(m => m.Number == monsterNumber);
        if (definition is null)
        {
            return;
        }

        // GetOrAdd puts repeated spawns under one key, such as the several monster types of one
        // event, into the same list.
        var bucket = _spawnedMobsByEvent.GetOrAdd(eventKey, static _ => new List<Monster>());
        for (var i = 0; i < count; i++)
        {
            // When both coordinates are given, every copy uses that exact tile and they stack.
            // Otherwise each copy gets its own random walkable tile, which may be null.
            var point = x.HasValue && y.HasValue
                ? new RENVOLOR.Pathfinding.Point(x.Value, y.Value)
                : gameMap.Terrain.RandomWalkableCoordinate;
            // A null tile skips just that copy, so fewer than count monsters can appear.
            if (point is null)
            {
                continue;
            }

            // A one-tile area with quantity 1 and the Event trigger describes exactly this one
            // monster.
            var area = new MonsterSpawnArea
            {
                GameMap = gameMap.Definition,
                MonsterDefinition = definition,
                SpawnTrigger = SpawnTrigger.Event,
                Quantity = 1,
                X1 = point.Value.X,
                X2 = point.Value.X,
                Y1 = point.Value.Y,
                Y2 = point.Value.Y
            };
            var mob = new Monster(area, definition, gameMap, gameContext.DropGenerator,
                new BasicMonsterIntelligence(), gameContext.PlugInManager,
                gameContext.PathFinderPool, genericAttributeSystem: null);
            // Initialize runs before the monster joins the map, and OnSpawn runs only once it is
            // on the map.
            mob.Initialize();
            await gameMap.AddAsync(mob).ConfigureAwait(false);
            mob.OnSpawn();
            // Spawns for the same key can run from the scheduler and from a manual trigger, so
            // additions to the shared List are locked.
            lock (bucket)
            {
                bucket.Add(mob);
            }
        }
    }

    /// <summary>
    /// Removes every event whose deadline has passed, together with its tracked monsters.
    /// </summary>
    private async ValueTask CleanupExpiredEventsAsync(IGameContext gameContext, DateTime utcNow)
    {
        // Iterates a snapshot, so removing entries from the dictionary during the loop is allowed.
        foreach (var entry in _activeDeadlinesUtc.ToArray())
        {
            if (utcNow < entry.Value)
            {
                continue;
            }

            // When another caller removed the key first, this pass skips it and does not remove
            // the same monsters twice.
            if (!_activeDeadlinesUtc.TryRemove(entry.Key, out _))
            {
                continue;
            }

            // Monsters that are no longer on a map, such as killed ones, are still disposed.
            if (_spawnedMobsByEvent.TryRemove(entry.Key, out var mobs))
            {
                foreach (var mob in mobs)
                {
                    try
                    {
                        if (mob.CurrentMap is { } map)
                        {
                            await map.RemoveAsync(mob).ConfigureAwait(false);
                        }

                        mob.Dispose();
                    }
                    catch (Exception ex)
                    {
                        gameContext.LoggerFactory.CreateLogger<SeasonNineEventsPlugIn>()
                            .LogDebug(ex, "Cleanup error removing mob for {EventKey}.",
                                entry.Key);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splits a reward into two parts. Coins are granted immediately by login name. Zen and items
    /// are turned into an owed-reward record and go through the ledger. Example: zen 0, coins 50,
    /// item group -1 produces only the coin grant.
    /// </summary>
    internal async ValueTask DeliverRewardAsync(IGameContext gameContext, Player? player,
        string loginName, string characterName, uint zen, int coins,
        CashShopCoinType coinType, int itemGroup, short itemNumber, byte itemLevel,
        int itemCount, string reasonEn, string reasonVi, SeasonNineEventsConfiguration cfg,
        string reference)
    {
        if (coins > 0 && !string.IsNullOrWhiteSpace(loginName))
        {
            await MissionCoinGranter.GrantAsync(gameContext,
                new CoinGrant(loginName, coinType, coins, reasonEn, reference), GrantedBy).ConfigureAwait(false);
        }

        // An item needs both a group of 0 or more and a positive count. A group of -1 disables the
        // item even when the count is positive.
        if (zen > 0 || (itemGroup >= 0 && itemCount > 0))
        {
            var owed = new S9EventOwedReward
            {
                LoginName = loginName,
                CharacterName = characterName,
                ReasonEn = reasonEn,
                ReasonVi = reasonVi,
                Zen = zen,
                ItemGroup = itemGroup,
                ItemNumber = itemNumber,
                ItemLevel = itemLevel,
                ItemCount = itemCount
            };

            await QueueAndDeliverGoodsAsync(gameContext, player, owed, cfg, reference)
                .ConfigureAwait(false);
        }
    }

    private async ValueTask QueueAndDeliverGoodsAsync(IGameContext gameContext, Player? player,
        S9EventOwedReward owed, SeasonNineEventsConfiguration cfg, string reference)
    {
        // The player is kept only when its login matches the reward's login, ignoring case.
        // Otherwise the reward is handled as if that player were offline.
        if (player?.Account?.LoginName is not { } htmLogin
            || !string.Equals(htmLogin, owed.LoginName, StringComparison.OrdinalIgnoreCase))
        {
            player = null;
        }

        // The account id comes from the online player when there is one, or is looked up by login
        // name.
        var accountId = player?.Account is { } acc2 ? acc2.GetId()
            : await EventRewardLedger.AccountIdOfAsync(gameContext, owed.LoginName)
                .ConfigureAwait(false);
        var rewardId = EventRewardLedger.RewardIdFor(WaitingRewardKind, reference,
            owed.LoginName, owed.CharacterName);
        // The derived id is written into the record, so the serialized payload carries its own
        // ledger id.
        owed.RewardId = rewardId.ToString("N");
        var queueLogger = gameContext.LoggerFactory.CreateLogger<SeasonNineEventsPlugIn>();

        // When the ledger refuses the row, the fallback is direct delivery to the online player,
        // and failing that, the JSON store, which is moved into the ledger on a later login.
        if (!await EventRewardLedger.QueueAsync(gameContext, accountId, WaitingRewardKind,
                rewardId, owed.CharacterName, System.Text.Json.JsonSerializer.Serialize(owed),
                queueLogger).ConfigureAwait(false))
        {
            if (!(player != null && await SeasonNineEventsEngine.TryDeliverGoodsAsync(player, owed).ConfigureAwait(false)))
            {
                // JSON fallback — moved into the ledger and delivered at the next login.
                GetStore(cfg).QueueOwedReward(owed);
                if (player is not null)
                {
                    await SendLocalizedBlueAsync(player,
                            "Bag full or Zen capped — your Season 9 reward is waiting and will be delivered when there is room.",
                            "Túi đầy hoặc kịch Zen — phần thưởng Season 9 đang chờ và sẽ được phát khi còn chỗ.")
                        .ConfigureAwait(false);
                }
            }

            return;
        }

        // The reward is queued but nobody matching is online, so it waits for
        // PlayerStateChangedAsync.
        if (player is null)
        {
            return;
        }

        // Delivers every pending reward of this kind for the player without announcing each one,
        // which can include older rewards. Then it checks whether this particular id was among
        // those delivered.
        var deliveredIds = await DeliverWaitingGoodsAsync(player, cfg, announce: false)
            .ConfigureAwait(false);
        if (!deliveredIds.Contains(rewardId))
        {
            await SendLocalizedBlueAsync(player,
                    "Bag full or Zen capped — your Season 9 reward is waiting and will be delivered when there is room.",
                    "Túi đầy hoặc kịch Zen — phần thưởng Season 9 đang chờ và sẽ được phát khi còn chỗ.")
                .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Delivers every S9-event reward still queued for this account — DB-ledger rows
    /// (which survive restarts) and legacy JSON-owed rows (migrated into the ledger
    /// first). Returns the ledger ids that were delivered.
    /// </summary>
    private async ValueTask<HashSet<Guid>> DeliverWaitingGoodsAsync(Player player,
        SeasonNineEventsConfiguration cfg, bool announce)
    {
        // Both a login name and a non-empty account id are required, because ledger rows are keyed
        // by account.
        if (string.IsNullOrWhiteSpace(player.Account?.LoginName)
            || player.Account is not { } account || account.GetId() == Guid.Empty)
        {
            return [];
        }

        var store = GetStore(cfg);
        var queueLogger = player.GameContext.LoggerFactory.CreateLogger<SeasonNineEventsPlugIn>();

        // Migrate legacy JSON-owed rewards into the ledger so they now survive restarts.
        foreach (var owed in store.GetOwedRewardsFor(player.Account.LoginName,
                     player.SelectedCharacter?.Name))
        {
            // The JSON row is removed only after the ledger accepts it. Rows that fail to queue
            // stay in the JSON store and are tried again on the next delivery.
            var storedId = owed.RewardId;
            // The ledger id is derived from the stored id, and the record's RewardId is rewritten
            // to match before it is serialized.
            var rewardId = EventRewardLedger.IdOfStoredReward(WaitingRewardKind, storedId);
            owed.RewardId = rewardId.ToString("N");
            if (await EventRewardLedger.QueueAsync(player.GameContext, account.GetId(),
                    WaitingRewardKind, rewardId, owed.CharacterName,
                    System.Text.Json.JsonSerializer.Serialize(owed), queueLogger)
                .ConfigureAwait(false))
            {
                store.RemoveOwedReward(storedId);
            }
        }

        // The ledger hands each pending payload to this delegate. A payload that does not
        // deserialize reports false instead of throwing.
        var delivered = await EventRewardLedger.DeliverPendingAsync(player, WaitingRewardKind,
                payload =>
                {
                    var owed = System.Text.Json.JsonSerializer.Deserialize<S9EventOwedReward>(payload);
                    return owed is not null
                        ? SeasonNineEventsEngine.TryDeliverGoodsAsync(player, owed)
                        : ValueTask.FromResult(false);
                }).ConfigureAwait(false);

        // Only login-time delivery announces each reward here. The queue path sends its own
        // message only when its reward did not go out.
        if (announce)
        {
            foreach (var rewardedItem in delivered)
            {
                var owed = System.Text.Json.JsonSerializer.Deserialize<S9EventOwedReward>(
                    rewardedItem.Item2);
                if (owed is not null)
                {
                    await SendLocalizedBlueAsync(player,
                            $"Delivered queued Season 9 reward: {owed.ReasonEn}.",
                            $"Đã phát phần thưởng Season 9 chờ nhận: {owed.ReasonVi}.").ConfigureAwait(false);
                }
            }
        }

        // Item1 of each delivered pair is the ledger id that QueueAndDeliverGoodsAsync looks for.
        return delivered.Select(static d => d.Item1).ToHashSet();
    }

    /// <summary>
    /// Falls back to map 0 when the target map is not configured, and does nothing when neither
    /// exists. The exit gate is a single tile at x,y.
    /// </summary>
    private async ValueTask WarpPlayerToMapAsync(Player player, short mapNumber, byte x, byte y)
    {
        var target = player.GameContext.Configuration.Maps.FirstOrDefault(m => m.Number == mapNumber)
                     ?? player.GameContext.Configuration.Maps.FirstOrDefault(m => m.Number == 0);
        if (target is null)
        {
            return;
        }

        await player.WarpToAsync(new ExitGate { Map = target, X1 = x, X2 = x, Y1 = y, Y2 = y })
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Sends a golden center message to every player in the context. Players whose culture language
    /// is "vi" get the Vietnamese text and everyone else gets the English text.
    /// </summary>
    private async ValueTask BroadcastGoldenAsync(IGameContext gameContext, string en, string vi)
    {
        await gameContext.ForEachPlayerAsync(async recipient =>
        {
            var isVi = string.Equals(recipient.Culture.TwoLetterISOLanguageName, "vi",
                StringComparison.OrdinalIgnoreCase);
            await recipient.InvokeViewPlugInAsync<IShowMessagePlugIn>(plugIn =>
                plugIn.ShowMessageAsync(isVi ? vi : en, MessageType.GoldenCenter))
                .ConfigureAwait(false);
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Uses the same language rule as BroadcastGoldenAsync, for one player and as a blue message.
    /// </summary>
    private ValueTask SendLocalizedBlueAsync(Player player, string en, string vi)
    {
        var isVi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi",
            StringComparison.OrdinalIgnoreCase);
        return player.ShowBlueMessageAsync(isVi ? vi : en);
    }

    /// <summary>
    /// The configuration passed on the first call decides the file. Later calls reuse the same
    /// store.
    /// </summary>
    private SeasonNineEventsStore GetStore(SeasonNineEventsConfiguration cfg) =>
        _store ??= SeasonNineEventsStore.Open(cfg.FileName);

    /// <summary>
    /// Handles a player's event chat command: warps into a live event, or shows its
    /// schedule or entry requirement.
    /// </summary>
    public async ValueTask HandleEventCommandAsync(Player player, string eventKey)
    {
        // Every command is refused while the plug-in is disabled or the season does not match.
        var activeCfg = Configuration;
        if (activeCfg is not { Enabled: true } || activeCfg.SeasonNineOnly
                                               && !RenvolorSeasonInstance.IsSeasonNine)
        {
            await SendLocalizedBlueAsync(player, "Season 9 events are currently disabled.",
                "Sự kiện Season 9 hiện đang tắt.").ConfigureAwait(false);
            return;
        }

        // Local time is needed only for the day of the month that decides the tournament stage.
        var tz = Timetable.TimetableEngine.ResolveTimeZone(activeCfg.TimeZone);
        var localNow = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, tz);

        switch (eventKey)
        {
            case "acheron":
                // While live, the player is warped to a fixed tile on map 92. When not live, the
                // active days and daily times are shown instead.
                if (IsEventLive("acheron"))
                {
                    await WarpPlayerToMapAsync(player, 92, 85, 45).ConfigureAwait(false);
                    await SendLocalizedBlueAsync(player,
                        "Warped to Acheron Guardian battlefield!",
                        "Đã dịch chuyển tới chiến trường Hộ Vệ Acheron!").ConfigureAwait(false);
                    return;
                }

                await SendLocalizedBlueAsync(player,
                    $"Acheron Guardian schedule ({activeCfg.AcheronGuardianActiveDays}): {string.Join(", ", activeCfg.AcheronGuardianDailyTimes)}.",
                    $"Lịch Hộ Vệ Acheron ({activeCfg.AcheronGuardianActiveDays}): {string.Join(", ", activeCfg.AcheronGuardianDailyTimes)}.").ConfigureAwait(false);
                return;

            case "arca":
                // Arca Battle warps to another fixed tile on the same map 92.
                if (IsEventLive("arca"))
                {
                    await WarpPlayerToMapAsync(player, 92, 115, 155).ConfigureAwait(false);
                    await SendLocalizedBlueAsync(player,
                        "Warped to Arca Battle!", "Đã dịch chuyển tới Chiến Trường Arca!").ConfigureAwait(false);
                    return;
                }

                await SendLocalizedBlueAsync(player,
                    $"Arca Battle ({activeCfg.ArcaBattleActiveDays}): {string.Join(", ", activeCfg.ArcaBattleDailyTimes)}.",
                    $"Chiến Trường Arca ({activeCfg.ArcaBattleActiveDays}): {string.Join(", ", activeCfg.ArcaBattleDailyTimes)}.").ConfigureAwait(false);
                return;

            case "ccs":
            {
                // The stage is worked out from today's day of the month and the configured
                // elimination, semi-final and final days. It appears in both the entry and the
                // closed messages.
                var stage = SeasonNineEventsEngine.ResolveTournamentStage(
                    localNow.Day, activeCfg.ChaosCastleSurvivalEliminationDays,
                    activeCfg.ChaosCastleSurvivalSemiFinalDays, activeCfg.ChaosCastleSurvivalFinalDay);
                // A player without attributes counts as level 1. The level requirement is checked
                // only while the event is live.
                var level = player.Attributes is { } attrs
                    ? attrs[Stats.Level] : 1f;
                if (IsEventLive("ccs"))
                {
                    // A player below the minimum level is refused and stays where they are.
                    if (level < activeCfg.ChaosCastleSurvivalMinLevel)
                    {
                        await SendLocalizedBlueAsync(player,
                            $"Requires Level {activeCfg.ChaosCastleSurvivalMinLevel} to enter Chaos Castle Survival.",
                            $"Cần cấp {activeCfg.ChaosCastleSurvivalMinLevel} để vào Hỗn Nguyên Lâu Sinh Tồn.").ConfigureAwait(false);
                        return;
                    }

                    await WarpPlayerToMapAsync(player, 97, 33, 91).ConfigureAwait(false);
                    await SendLocalizedBlueAsync(player,
                        $"Entered Chaos Castle Survival ({stage})!",
                        $"Đã vào Hỗn Nguyên Lâu Sinh Tồn ({stage})!").ConfigureAwait(false);
                    return;
                }

                await SendLocalizedBlueAsync(player,
                    $"Chaos Castle Survival ({stage}, Lv.{activeCfg.ChaosCastleSurvivalMinLevel}+) is currently closed.",
                    $"Hỗn Nguyên Lâu Sinh Tồn ({stage}, Cấp {activeCfg.ChaosCastleSurvivalMinLevel}+) hiện đang đóng.").ConfigureAwait(false);
                return;
            }

            case "tsquare":
            {
                // The same stage and level rules as Chaos Castle Survival, using the Tormented
                // Square settings.
                var stage = SeasonNineEventsEngine.ResolveTournamentStage(
                    localNow.Day, activeCfg.TormentedSquareEliminationDays,
                    activeCfg.TormentedSquareSemiFinalDays, activeCfg.TormentedSquareFinalDay);
                var level = player.Attributes is { } attrs
                    ? attrs[Stats.Level] : 1f;
                if (IsEventLive("tsquare"))
                {
                    if (level < activeCfg.TormentedSquareMinLevel)
                    {
                        await SendLocalizedBlueAsync(player,
                            $"Requires Level {activeCfg.TormentedSquareMinLevel} to enter Tormented Square.",
                            $"Cần cấp {activeCfg.TormentedSquareMinLevel} để vào Quảng Trường Đau Khổ.").ConfigureAwait(false);
                        return;
                    }

                    // Entry point on map 102. The closed message also lists the daily start times.
                    await WarpPlayerToMapAsync(player, 102, 127, 128).ConfigureAwait(false);
                    await SendLocalizedBlueAsync(player,
                        $"Entered Tormented Square ({stage})!",
                        $"Đã vào Quảng Trường Đau Khổ ({stage})!").ConfigureAwait(false);
                    return;
                }

                await SendLocalizedBlueAsync(player,
                    $"Tormented Square ({stage}): {string.Join(", ", activeCfg.TormentedSquareDailyTimes)}.",
                    $"Quảng Trường Đau Khổ ({stage}): {string.Join(", ", activeCfg.TormentedSquareDailyTimes)}.").ConfigureAwait(false);
                return;
            }

            // An unknown event key is ignored without sending the player any message.
            default:
                return;
        }
    }

    #endregion
}
