/*
 * Runs several timed and on-demand events for one game context: a scheduled Last Man Standing
 * arena round, Loren Deep monster waves, token exchanges at NPCs, Pandora Pick mining, Mu Rummy
 * card games and XMas gifts and buffs. A periodic tick, throttled to one run per five seconds and
 * guarded against overlapping runs, moves the LMS round through registration, fight and payout and
 * advances the Loren waves. NPC-talk, kill and player-state hooks, along with the public command
 * handlers, feed contestants, card-piece drops and reward delivery. Every reward goes through
 * DeliverRewardAsync: coins are granted directly, while goods are first queued in the event reward
 * ledger and then delivered, with a local store as the fallback queue. Waiting goods are delivered
 * again when a player enters the world.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.EventRewards;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;
using RENVOLOR.Persistence;
using RENVOLOR.Pathfinding;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>
/// Season 6 gameplay events: Last Man Standing (/lms), Loren Deep assaults, Cherry Blossom Spirit and
/// Lucky Coin exchanges, mining, Mu Rummy and XMas gifts.
/// </summary>
[PlugIn]
[Display(Name = "Season 6 Events & Exchanges", Description = "Last Man Standing arena event (/lms), Cherry Blossom Spirit (/blossom), and Lucky Coin (/luckycoin) exchanges.")]
[Guid("8D5A31E9-72C4-4A18-9F6B-3E2D4C5A6B71")]
public sealed class S6EventsPlugIn :
    IPeriodicTaskPlugIn,
    IPlayerTalkToNpcPlugIn,
    IAttackableGotKilledPlugIn,
    IPlayerStateChangedPlugIn,
    ISupportCustomConfiguration<S6EventsConfiguration>,
    ISupportDefaultCustomConfiguration,
    IDisabledByDefault
{
    /// <summary>
    /// Ledger kind under which goods are queued. QueueAndDeliverGoodsAsync and
    /// DeliverWaitingGoodsAsync both pass it to the ledger, so queueing, lookup and delivery all
    /// depend on this single value.
    /// </summary>
    internal const string WaitingRewardKind = "s6-event-reward";
    /// <summary>
    /// Granter label passed to MissionCoinGranter for every coin reward this plug-in hands out.
    /// </summary>
    public const string GrantedBy = "RENVOLOR S6 Events";

    /// <summary>
    /// LMS round states. A round goes Idle → Registration → Fighting → Idle. A cancelled
    /// registration goes straight back to Idle without fighting.
    /// </summary>
    public enum LmsPhase
    {
        Idle,
        Registration,
        Fighting
    }

    /// <summary>
    /// Taken only by StartLmsRegistrationAsync, so the contestant reset, fee reset, round id, phase
    /// and deadline change together. Other phase writes rely on the single-run tick guard instead.
    /// </summary>
    private readonly object _roundLock = new();
    /// <summary>
    /// Maps each contestant still in the round to their kill count. Presence in the dictionary is
    /// what marks a player as alive in the round; kills on other contestants add one to the value.
    /// </summary>
    private readonly ConcurrentDictionary<Player, int> _lmsContestants = new();
    /// <summary>
    /// Zen each contestant paid to register this round. It is used only to refund a cancelled round
    /// and is cleared once the fight starts.
    /// </summary>
    private readonly ConcurrentDictionary<Player, int> _lmsPaidFees = new();
    /// <summary>
    /// Monsters spawned by the Loren waves, used as a set (the byte value is ignored) so that
    /// EndLorenDeepAsync can remove exactly these from their maps.
    /// </summary>
    private readonly ConcurrentDictionary<Monster, byte> _lorenMobs = new();

    private LmsPhase _lmsPhase;
    /// <summary>
    /// Its meaning depends on the phase: the end of registration while in Registration, or the
    /// forced end of the fight while Fighting.
    /// </summary>
    private DateTime _phaseDeadlineUtc = DateTime.MinValue;
    /// <summary>
    /// Time of the last tick that passed the five-second throttle. MinValue makes the next tick run
    /// at once.
    /// </summary>
    private DateTime _lastTickUtc = DateTime.MinValue;
    /// <summary>
    /// A fresh GUID is set for each registration and used in the winner's reward reference, so each
    /// round's payout gets its own ledger id.
    /// </summary>
    private string _activeRoundId = string.Empty;
    /// <summary>
    /// Opened lazily by GetStore from the configured file name on first use. Later configuration
    /// changes to FileName do not reopen it.
    /// </summary>
    private S6EventsStore? _store;
    /// <summary>
    /// Overlap flag for ExecuteTaskAsync: 1 while a tick is running and 0 otherwise, switched only
    /// through Interlocked.Exchange.
    /// </summary>
    private int _tickRunning;

    /// <summary>
    /// Loren Deep state: the active flag, the chosen assault type, the current wave (1–3, or 0
    /// after ending) and the start and end times. StartLorenDeepAsync sets these fields and
    /// EndLorenDeepAsync clears the flag and the wave.
    /// </summary>
    private bool _lorenActive;
    private LorenDeepEngine.AssaultType _lorenType;
    private int _lorenWave;
    private DateTime _lorenStartedUtc = DateTime.MinValue;
    private DateTime _lorenDeadlineUtc = DateTime.MinValue;

    public S6EventsConfiguration? Configuration { get; set; }

    public bool IsLmsActive => _lmsPhase != LmsPhase.Idle;
    public LmsPhase CurrentLmsPhase => _lmsPhase;
    public int CurrentContestantCount => _lmsContestants.Count;

    public bool IsLorenDeepActive => _lorenActive;

    /// <summary>
    /// Finds this plug-in among the active periodic-task plug-ins of the context. Returns null when
    /// it is not active, and every static trigger treats that as "skip this context".
    /// </summary>
    public static S6EventsPlugIn? Get(IGameContext gameContext)
        => gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>()
            .OfType<S6EventsPlugIn>()
            .FirstOrDefault();

    /// <summary>
    /// Starts Loren Deep on the first context whose plug-in is active and has both the master
    /// switch and the Loren switch on. Returns "AlreadyRunning" if that context already has an
    /// assault, "Ok" once started, and "Disabled" when no context qualifies. No schedule slot is
    /// claimed on this path.
    /// </summary>
    public static async ValueTask<string> TriggerLorenDeepNowAsync(IEnumerable<IGameContext> gameContexts)
    {
        foreach (var gameContext in gameContexts)
        {
            var plugIn = Get(gameContext);
            if (plugIn is null)
            {
                continue;
            }

            var cfg = plugIn.Configuration;
            if (cfg is null || !cfg.Enabled || !cfg.LorenDeepEnabled)
            {
                continue;
            }

            if (plugIn._lorenActive)
            {
                return "AlreadyRunning";
            }

            // Returns right after the first eligible context, so any later contexts in the
            // sequence are never started.
            await plugIn.StartLorenDeepAsync(gameContext, cfg, DateTime.UtcNow).ConfigureAwait(false);
            return "Ok";
        }

        return "Disabled";
    }

    /// <summary>
    /// The same first-eligible-context rule as TriggerLorenDeepNowAsync, but it opens LMS
    /// registration and reports "AlreadyRunning" for any non-Idle phase.
    /// </summary>
    public static async ValueTask<string> TriggerLmsNowAsync(IEnumerable<IGameContext> gameContexts)
    {
        foreach (var gameContext in gameContexts)
        {
            var plugIn = Get(gameContext);
            if (plugIn is null)
            {
                continue;
            }

            var cfg = plugIn.Configuration;
            if (cfg is null || !cfg.Enabled || !cfg.LmsEnabled)
            {
                continue;
            }

            if (plugIn._lmsPhase != LmsPhase.Idle)
            {
                return "AlreadyRunning";
            }

            await plugIn.StartLmsRegistrationAsync(gameContext, cfg).ConfigureAwait(false);
            return "Ok";
        }

        return "Disabled";
    }

    public object CreateDefaultConfig() => new S6EventsConfiguration();

    /// <summary>
    /// Only clears the throttle timestamp, so the next ExecuteTaskAsync call evaluates schedules
    /// right away. It does not start an event by itself.
    /// </summary>
    public void ForceStart()
    {
        _lastTickUtc = DateTime.MinValue;
    }

    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        // Exits early when the whole plug-in is off or both scheduled events are off. The
        // exchange, mining, Rummy and XMas features do not need this tick.
        var cfg = Configuration;
        if (cfg is null || !cfg.Enabled || (!cfg.LmsEnabled && !cfg.LorenDeepEnabled))
        {
            return;
        }

        var nowUtc = DateTime.UtcNow;
        // Throttle: a call three seconds after the last accepted tick returns here, and one five
        // or more seconds later proceeds.
        if (nowUtc - _lastTickUtc < TimeSpan.FromSeconds(5))
        {
            return;
        }

        // The timestamp is updated before the overlap check, so a call rejected by the overlap
        // guard still uses up the five-second window.
        _lastTickUtc = nowUtc;

        // Exchange returns the previous value. A 1 means another tick is still awaiting work, so
        // this call backs off. The finally block below always resets the flag, even if a step
        // throws.
        if (Interlocked.Exchange(ref _tickRunning, 1) == 1)
        {
            return;
        }

        try
        {
            if (cfg.LmsEnabled)
            {
                if (_lmsPhase == LmsPhase.Idle)
                {
                    // A due slot starts a round only if the store also lets it be claimed. A slot
                    // already claimed there does not open registration a second time.
                    var slot = S6EventsEngine.ResolveDueScheduleSlot(cfg.LmsDailyTimes, cfg.TimeZone, nowUtc);
                    if (slot is not null && GetStore(cfg).TryClaimScheduleSlot(slot))
                    {
                        await StartLmsRegistrationAsync(gameContext, cfg).ConfigureAwait(false);
                    }
                }
                else if (_lmsPhase == LmsPhase.Registration && nowUtc >= _phaseDeadlineUtc)
                {
                    await BeginLmsFightOrCancelAsync(gameContext, cfg).ConfigureAwait(false);
                }
                else if (_lmsPhase == LmsPhase.Fighting)
                {
                    // While fighting, each tick checks for a winner. Once the deadline passes, the
                    // timedOut flag forces the round to finish even with several survivors left.
                    await CheckLmsCompletionAsync(gameContext, cfg, nowUtc >= _phaseDeadlineUtc).ConfigureAwait(false);
                }
            }

            if (cfg.LorenDeepEnabled)
            {
                // Loren Deep runs its own schedule and waves, independent of the LMS phase, on the
                // same tick.
                await TickLorenDeepAsync(gameContext, cfg, nowUtc).ConfigureAwait(false);
            }
        }
        finally
        {
            Interlocked.Exchange(ref _tickRunning, 0);
        }
    }

    public async ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        // Another plug-in already answered this talk event, so the NPC is left alone.
        if (eventArgs.HasBeenHandled)
        {
            return;
        }

        var cfg = Configuration;
        if (cfg is null || !cfg.Enabled || npc.Definition is null)
        {
            return;
        }

        // Only the first matching branch runs. Each branch marks the event handled and closes the
        // dialog so that no other handler or default dialog acts on it. The Cherry Blossom and
        // Lucky Coin NPC numbers come from configuration, while the mining, Santa and buff NPC
        // numbers are fixed here.
        if (cfg.CherryBlossomEnabled && npc.Definition.Number == cfg.CherryBlossomNpcNumber)
        {
            // A requested count of 0 is passed, leaving the choice of tier entirely to
            // SelectAffordableTier based on the tokens owned.
            await ExchangeTokensAsync(player, cfg, true, 0).ConfigureAwait(false);
            eventArgs.HasBeenHandled = true;
            eventArgs.LeavesDialogOpen = false;
        }
        else if (cfg.LuckyCoinEnabled && npc.Definition.Number == cfg.LuckyCoinNpcNumber)
        {
            await ExchangeTokensAsync(player, cfg, false, 0).ConfigureAwait(false);
            eventArgs.HasBeenHandled = true;
            eventArgs.LeavesDialogOpen = false;
        }
        else if (cfg.MiningEnabled && npc.Definition.Number is 605 or 606 or 607)
        {
            // The NPC number itself is cast to MiningTwinkleType, so the enum values must equal
            // 605–607 for this to select the right twinkle. NPC mining always uses stage 1.
            await PerformMiningAttemptAsync(player, cfg, (MiningTwinkleType)npc.Definition.Number, 1).ConfigureAwait(false);
            eventArgs.HasBeenHandled = true;
            eventArgs.LeavesDialogOpen = false;
        }
        else if (cfg.XMasEnabled && npc.Definition.Number == 467)
        {
            await HandleXMasCommandAsync(player).ConfigureAwait(false);
            eventArgs.HasBeenHandled = true;
            eventArgs.LeavesDialogOpen = false;
        }
        else if (cfg.XMasEnabled && npc.Definition.Number >= 468 && npc.Definition.Number <= 475)
        {
            // NPCs 468–475 each give a buff chosen from their number modulo 3 (see
            // ApplySantaBuffAsync).
            await ApplySantaBuffAsync(player, cfg, npc.Definition.Number).ConfigureAwait(false);
            eventArgs.HasBeenHandled = true;
            eventArgs.LeavesDialogOpen = false;
        }
    }

    public async ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker killer)
    {
        var cfg = Configuration;
        if (cfg is null || !cfg.Enabled)
        {
            return;
        }

        // Card-piece drops apply to any monster killed by a player on a map, whether or not an LMS
        // round is running.
        if (cfg.MuRummyEnabled && killed is Monster monster && monster.CurrentMap is { } gameMap && killer is Player killerPlayer)
        {
            // The drop rate is per ten thousand: with a rate of 250, a roll from Rand.NextInt(0,
            // 10000) below 250 drops a piece, about 2.5%. A rate of 0 or below never drops.
            if (cfg.MuRummyCardPieceDropRatePer10k > 0 && Rand.NextInt(0, 10000) < cfg.MuRummyCardPieceDropRatePer10k)
            {
                // The card piece is item group 14, number 15 × … specifically 14-215. If the item
                // table has no such definition, nothing drops.
                var pieceDef = killerPlayer.GameContext.Configuration.Items.FirstOrDefault(i => i.Group == 14 && i.Number == 215);
                if (pieceDef is not null)
                {
                    var piece = new TemporaryItem
                    {
                        Definition = pieceDef,
                        Durability = 1
                    };

                    // The drop is reserved for the killer's party members, or for the killer alone
                    // when not in a party.
                    var partyMembers = killerPlayer.Party?.PartyList?.AsEnumerable()
                        ?? ObjectExtensions.GetAsEnumerable(killerPlayer);
                    await gameMap.AddAsync(new DroppedItem(piece, monster.Position, gameMap, null, partyMembers, false)).ConfigureAwait(false);
                }
            }
        }

        // Everything below applies only to player deaths during an LMS fight.
        if (!cfg.LmsEnabled || _lmsPhase != LmsPhase.Fighting)
        {
            return;
        }

        // TryRemove both checks membership and eliminates the player in one atomic step, so a
        // repeated kill notification for the same victim does nothing.
        if (killed is not Player victim || !_lmsContestants.TryRemove(victim, out _))
        {
            return;
        }

        // The kill is credited only if the killer is still a contestant, so outsiders or monsters
        // never enter the kill table.
        if (killer is Player killerPlayer2 && _lmsContestants.ContainsKey(killerPlayer2))
        {
            _lmsContestants.AddOrUpdate(killerPlayer2, 1, (_, count) => count + 1);
        }

        await SendLocalizedBlueAsync(victim, "You have been eliminated from Last Man Standing!", "Bạn đã bị loại khỏi Chiến Trường Sinh Tử (LMS)!").ConfigureAwait(false);
        await WarpBackToSafezoneAsync(victim, cfg).ConfigureAwait(false);
        // The winner is decided after each removal. For example, three contestants drop to two
        // here without ending the round, and the next elimination leaves one and pays them out.
        await CheckLmsCompletionAsync(victim.GameContext, cfg, false).ConfigureAwait(false);
    }

    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        var cfg = Configuration;
        if (cfg is null || !cfg.Enabled)
        {
            return;
        }

        // Entering the world is the retry point for goods that could not be delivered earlier, and
        // those deliveries are announced to the player.
        if (currentState == PlayerState.EnteredWorld)
        {
            await DeliverWaitingGoodsAsync(player, cfg, true).ConfigureAwait(false);
            return;
        }

        if (!PlayerState.IsDisconnectedOrFinished(currentState))
        {
            return;
        }

        // A contestant who disconnects is dropped from the round together with their fee record,
        // so a later cancellation will not refund them.
        if (_lmsContestants.TryRemove(player, out _))
        {
            _lmsPaidFees.TryRemove(player, out _);
            // During Registration the count is only checked at the deadline, so the completion
            // check runs only while Fighting.
            if (_lmsPhase == LmsPhase.Fighting)
            {
                await CheckLmsCompletionAsync(player.GameContext, cfg, false).ConfigureAwait(false);
            }
        }
    }

    /// <summary>Handles /lms player command (Join Arena).</summary>
    public async ValueTask HandleLmsCommandAsync(Player player)
    {
        var cfg = Configuration;
        // Each exit path below explains itself to the player with a blue message, and registration
        // succeeds only during the Registration phase.
        if (cfg is null || !cfg.Enabled || !cfg.LmsEnabled)
        {
            await SendLocalizedBlueAsync(player, "Last Man Standing is not enabled.", "Chiến Trường Sinh Tử chưa được bật.").ConfigureAwait(false);
            return;
        }

        if (_lmsPhase == LmsPhase.Idle)
        {
            var times = string.Join(", ", cfg.LmsDailyTimes);
            await SendLocalizedBlueAsync(player, $"Last Man Standing is closed. Daily times ({cfg.TimeZone}): {times}.", $"Chiến Trường Sinh Tử đang đóng. Lịch hàng ngày ({cfg.TimeZone}): {times}.").ConfigureAwait(false);
            return;
        }

        if (_lmsPhase == LmsPhase.Fighting)
        {
            await SendLocalizedBlueAsync(player, $"Last Man Standing is already in progress ({_lmsContestants.Count} survivors left).", $"Chiến Trường Sinh Tử đang diễn ra (còn {_lmsContestants.Count} người sống sót).").ConfigureAwait(false);
            return;
        }

        // The higher of TotalLevel and Level is used, with 0 when the player has no attributes, so
        // a missing attribute set fails any positive minimum.
        var lvl = Math.Max((int)(player.Attributes?[Stats.TotalLevel] ?? 0f),
                           (int)(player.Attributes?[Stats.Level] ?? 0f));
        if (lvl < cfg.LmsMinLevel)
        {
            await SendLocalizedBlueAsync(player, $"You need at least level {cfg.LmsMinLevel} to enter Last Man Standing.", $"Cần đạt ít nhất cấp {cfg.LmsMinLevel} để tham gia Chiến Trường Sinh Tử.").ConfigureAwait(false);
            return;
        }

        if (_lmsContestants.ContainsKey(player))
        {
            await SendLocalizedBlueAsync(player, "You are already registered for Last Man Standing.", "Bạn đã đăng ký Chiến Trường Sinh Tử rồi.").ConfigureAwait(false);
            return;
        }

        // The fee is taken before registering, and the amount is remembered so that
        // BeginLmsFightOrCancelAsync can refund it if the round is cancelled.
        if (cfg.LmsEntryFeeZen > 0)
        {
            if (!player.TryRemoveMoney(cfg.LmsEntryFeeZen))
            {
                await SendLocalizedBlueAsync(player, $"Need {cfg.LmsEntryFeeZen:N0} Zen to join Last Man Standing.", $"Cần {cfg.LmsEntryFeeZen:N0} Zen để vào Chiến Trường Sinh Tử.").ConfigureAwait(false);
                return;
            }

            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
            _lmsPaidFees[player] = cfg.LmsEntryFeeZen;
        }

        // Entrants start with 0 kills and are moved to the arena right away, so they wait there
        // until the fight begins.
        _lmsContestants.TryAdd(player, 0);
        await WarpToArenaAsync(player, cfg).ConfigureAwait(false);
        await SendLocalizedBlueAsync(player, $"Entered Last Man Standing! Contestants waiting: {_lmsContestants.Count}.", $"Đã vào Chiến Trường Sinh Tử! Số người tham gia: {_lmsContestants.Count}.").ConfigureAwait(false);
    }

    /// <summary>
    /// Command entry for the token exchanges. Unlike the NPC path, it passes the player's requested
    /// count through to the tier selection.
    /// </summary>
    public async ValueTask<bool> HandleExchangeCommandAsync(Player player, bool isCherryBlossom, int requestedCount)
    {
        var cfg = Configuration;
        if (cfg is null || !cfg.Enabled)
        {
            await SendLocalizedBlueAsync(player, "Season 6 exchanges are disabled on this server.", "Tính năng đổi thưởng Season 6 đang tắt.").ConfigureAwait(false);
            return false;
        }

        return await ExchangeTokensAsync(player, cfg, isCherryBlossom, requestedCount).ConfigureAwait(false);
    }

    public async ValueTask HandleLorenCommandAsync(Player player)
    {
        var cfg = Configuration;
        if (cfg is null || !cfg.Enabled || !cfg.LorenDeepEnabled)
        {
            await SendLocalizedBlueAsync(player, "Loren Deep is disabled on this server.", "Sự kiện Loren Deep chưa được bật.").ConfigureAwait(false);
            return;
        }

        // While an assault runs, the reply shows the type and the wave out of the three waves
        // TickLorenDeepAsync spawns. Otherwise it lists the daily schedule.
        if (_lorenActive)
        {
            var typeEn = _lorenType == LorenDeepEngine.AssaultType.SpecialRaid ? "Special Raid" : "Common Assault";
            var typeVi = _lorenType == LorenDeepEngine.AssaultType.SpecialRaid ? "Tập Kích Đặc Biệt" : "Tổng Tấn Công";
            await SendLocalizedBlueAsync(player, $"Loren Deep active ({typeEn}) — Wave {_lorenWave}/3 on Valley of Loren!", $"Loren Deep đang diễn ra ({typeVi}) — Đợt {_lorenWave}/3 tại Thung Lũng Loren!").ConfigureAwait(false);
            return;
        }

        var times = string.Join(", ", cfg.LorenDeepDailyTimes);
        await SendLocalizedBlueAsync(player, $"Loren Deep schedule ({cfg.TimeZone}): {times}.", $"Lịch Loren Deep ({cfg.TimeZone}): {times}.").ConfigureAwait(false);
    }

    public async ValueTask<bool> HandleMineCommandAsync(Player player, string command)
    {
        var cfg = Configuration;
        if (cfg is null || !cfg.Enabled || !cfg.MiningEnabled)
        {
            await SendLocalizedBlueAsync(player, "Mining System is disabled on this server.", "Hệ thống Đào Khoáng đang tắt.").ConfigureAwait(false);
            return false;
        }

        // Tokens are split on spaces, and the first token is the command itself. A second token
        // "repair" switches to repairing the pick.
        var parts = (command ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (parts.Length > 1 && string.Equals(parts[1], "repair", StringComparison.OrdinalIgnoreCase))
        {
            return await RepairPandoraPickAsync(player, cfg).ConfigureAwait(false);
        }

        MiningTwinkleType twinkle = MiningTwinkleType.Small;
        int stage = 1;
        // Later tokens override earlier ones. For example, "/mine large 7" gives Large at stage 5,
        // because the stage is clamped to 1–5. Unrecognised tokens are ignored, and the defaults
        // are Small and stage 1.
        for (int i = 1; i < parts.Length; i++)
        {
            if (string.Equals(parts[i], "medium", StringComparison.OrdinalIgnoreCase))
            {
                twinkle = MiningTwinkleType.Medium;
            }
            else if (string.Equals(parts[i], "large", StringComparison.OrdinalIgnoreCase))
            {
                twinkle = MiningTwinkleType.Large;
            }
            else if (int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out var s))
            {
                stage = Math.Clamp(s, 1, 5);
            }
        }

        return await PerformMiningAttemptAsync(player, cfg, twinkle, stage).ConfigureAwait(false);
    }

    public async ValueTask<bool> HandleRummyCommandAsync(Player player, string command)
    {
        var cfg = Configuration;
        if (cfg is null || !cfg.Enabled || !cfg.MuRummyEnabled)
        {
            await SendLocalizedBlueAsync(player, "Mu Rummy is disabled on this server.", "Sự kiện Mu Rummy đang tắt.").ConfigureAwait(false);
            return false;
        }

        var parts = (command ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        // With no sub-command, or an unrecognised one, the switch falls through to the default
        // status branch.
        var sub = parts.Length > 1 ? parts[1].ToLowerInvariant() : "status";
        var charName = player.SelectedCharacter?.Name ?? string.Empty;
        // Games are stored per character name, so each character has at most one running game.
        var store = GetStore(cfg);

        switch (sub)
        {
            case "combine":
                // Combining requires the configured number of 14-215 pieces and turns them into
                // one 14-216 deck.
                int pieces = S6EventsEngine.CountStackedItems(player.Inventory, 14, 215);
                if (pieces < cfg.MuRummyRequiredPieces)
                {
                    await SendLocalizedBlueAsync(player, $"Need {cfg.MuRummyRequiredPieces} Card Pieces (have {pieces}).", $"Cần {cfg.MuRummyRequiredPieces} Mảnh bài (hiện có {pieces}).").ConfigureAwait(false);
                    return false;
                }

                if (!await S6EventsEngine.TryConsumeStackedItemsAsync(player, 14, 215, cfg.MuRummyRequiredPieces).ConfigureAwait(false))
                {
                    return false;
                }

                // The deck goes through the normal reward pipeline with a unique reference. A full
                // bag therefore queues it instead of losing it after the pieces were consumed.
                await DeliverRewardAsync(player.GameContext, player, player.Account?.LoginName ?? string.Empty, charName, 0, 0, default, 14, 216, 0, 1, "Card Deck combined from 24 Card Pieces", "Ghép Bộ bài Rummy từ 24 Mảnh bài", cfg, $"s6-rummy-deck-{Guid.NewGuid():N}").ConfigureAwait(false);
                await SendLocalizedBlueAsync(player, "Combined 24 Card Pieces into 1 Card Deck!", "Đã ghép 24 Mảnh bài thành 1 Bộ bài Rummy!").ConfigureAwait(false);
                return true;

            case "start":
                // An existing game is shown instead of being replaced, and no deck is consumed.
                var existing = store.GetMuRummyGame(charName);
                if (existing is not null)
                {
                    await SendRummyStatusAsync(player, existing).ConfigureAwait(false);
                    return false;
                }

                // One deck is consumed before the game is created and saved, so a failed consume
                // never leaves a free game.
                if (!await S6EventsEngine.TryConsumeStackedItemsAsync(player, 14, 216, 1).ConfigureAwait(false))
                {
                    await SendLocalizedBlueAsync(player, "Need 1 Card Deck (14-216) to start Mu Rummy (/rummy combine).", "Cần 1 Bộ bài Rummy (14-216) để bắt đầu (/rummy combine).").ConfigureAwait(false);
                    return false;
                }

                // The engine receives a random-number delegate so that dealing uses the same Rand
                // source as the rest of the plug-in.
                var game = MuRummyEngine.CreateNewGame(max => Rand.NextInt(0, max));
                store.SaveMuRummyGame(charName, game);
                await SendRummyStatusAsync(player, game).ConfigureAwait(false);
                return true;

            case "match":
                var game2 = store.GetMuRummyGame(charName);
                if (game2 is null)
                {
                    await SendLocalizedBlueAsync(player, "No active Mu Rummy game. Type /rummy start.", "Chưa có ván Mu Rummy nào. Gõ /rummy start.").ConfigureAwait(false);
                    return false;
                }

                // Card positions are typed 1-based as shown in the status line and converted to
                // 0-based. For example, "/rummy match 1 3 5" plays hand slots 0, 2 and 4.
                if (parts.Length < 5
                    || !int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out var c1)
                    || !int.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out var c2)
                    || !int.TryParse(parts[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out var c3))
                {
                    await SendLocalizedBlueAsync(player, "Usage: /rummy match <1..5> <1..5> <1..5>", "Cú pháp: /rummy match <1..5> <1..5> <1..5>").ConfigureAwait(false);
                    return false;
                }

                // A result of zero or less means no valid meld, and the game is then not saved
                // again.
                var points = MuRummyEngine.TryPlayMeld(game2, c1 - 1, c2 - 1, c3 - 1);
                if (points <= 0)
                {
                    await SendLocalizedBlueAsync(player, "Selected cards do not form a valid meld.", "3 lá bài đã chọn chưa tạo thành bộ hợp lệ.").ConfigureAwait(false);
                    return false;
                }

                store.SaveMuRummyGame(charName, game2);
                await SendLocalizedBlueAsync(player, $"Meld matched for +{points} pts! Total score: {game2.Score}.", $"Ăn bộ +{points} điểm! Tổng điểm: {game2.Score}.").ConfigureAwait(false);
                await SendRummyStatusAsync(player, game2).ConfigureAwait(false);
                return true;

            case "finish":
                var game3 = store.GetMuRummyGame(charName);
                if (game3 is null)
                {
                    await SendLocalizedBlueAsync(player, "No active Mu Rummy game.", "Chưa có ván Mu Rummy đang chơi.").ConfigureAwait(false);
                    return false;
                }

                // The score is read before the saved game is cleared, so the reward is based on
                // it. Clearing first means a repeated finish finds no game.
                int finalScore = game3.Score;
                store.SaveMuRummyGame(charName, null);
                // The reward tier comes from the final score and the two configured score
                // thresholds, with a random roll passed in.
                var reward = MuRummyEngine.ResolveReward(finalScore, cfg.MuRummyRewardScoreFirst, cfg.MuRummyRewardScoreSecond, Rand.NextDouble());

                await DeliverRewardAsync(player.GameContext, player, player.Account?.LoginName ?? string.Empty, charName, reward.Zen, 0, default, reward.ItemGroup, reward.ItemNumber, reward.ItemLevel, reward.ItemCount, reward.ReasonEn, reward.ReasonVi, cfg, $"s6-rummy-fin-{Guid.NewGuid():N}").ConfigureAwait(false);
                await SendLocalizedBlueAsync(player, $"Mu Rummy finished (Score {finalScore}) -> Reward: {reward.ReasonEn}!", $"Kết thúc Mu Rummy (Điểm {finalScore}) -> Phần thưởng: {reward.ReasonVi}!").ConfigureAwait(false);
                return true;

            default:
                var gameStatus = store.GetMuRummyGame(charName);
                if (gameStatus is not null)
                {
                    await SendRummyStatusAsync(player, gameStatus).ConfigureAwait(false);
                    return false;
                }

                int owned = S6EventsEngine.CountStackedItems(player.Inventory, 14, 215);
                await SendLocalizedBlueAsync(player, $"Mu Rummy: {owned}/{cfg.MuRummyRequiredPieces} Card Pieces. Use /rummy combine or /rummy start.", $"Mu Rummy: có {owned}/{cfg.MuRummyRequiredPieces} Mảnh bài. Dùng /rummy combine hoặc /rummy start.").ConfigureAwait(false);
                return false;
        }
    }

    public async ValueTask<bool> HandleXMasCommandAsync(Player player)
    {
        var cfg = Configuration;
        if (cfg is null || !cfg.Enabled || !cfg.XMasEnabled)
        {
            await SendLocalizedBlueAsync(player, "XMas event is disabled on this server.", "Sự kiện Giáng Sinh đang tắt.").ConfigureAwait(false);
            return false;
        }

        // The reset count is read from attributes and truncated to an integer, with 0 when there
        // are none.
        if ((int)(player.Attributes?[Stats.Resets] ?? 0f) < cfg.XMasMinReset)
        {
            await SendLocalizedBlueAsync(player, $"Need at least {cfg.XMasMinReset} Reset(s) for Santa gifts.", $"Cần tối thiểu {cfg.XMasMinReset} lần Reset để nhận quà Giáng Sinh.").ConfigureAwait(false);
            return false;
        }

        var charName = player.SelectedCharacter?.Name ?? string.Empty;
        var store = GetStore(cfg);

        // The store enforces the per-character cooldown. When the claim fails, neither the buff
        // nor the gift is given.
        if (!store.TryClaimXMasGift(charName, cfg.XMasGiftCooldownMinutes, DateTime.UtcNow, out _))
        {
            await SendLocalizedBlueAsync(player, $"Santa gift is on cooldown ({cfg.XMasGiftCooldownMinutes} min).", $"Quà Giáng Sinh đang hồi ({cfg.XMasGiftCooldownMinutes} phút).").ConfigureAwait(false);
            return false;
        }

        // NPC number 474 is passed here, and 474 % 3 is 0, so the gift always comes with the Santa
        // Healing buff.
        await ApplySantaBuffAsync(player, cfg, 474).ConfigureAwait(false);

        var gift = XMasSantaEngine.PickSnowmanGift(Rand.NextDouble());
        await DeliverRewardAsync(player.GameContext, player, player.Account?.LoginName ?? string.Empty, charName, gift.Zen, 0, default, gift.ItemGroup, gift.ItemNumber, gift.ItemLevel, gift.ItemCount, gift.ReasonEn, gift.ReasonVi, cfg, $"s6-xmas-{Guid.NewGuid():N}").ConfigureAwait(false);
        await SendLocalizedBlueAsync(player, "Snowman Gift claimed -> " + gift.ReasonEn + "!", "Đã nhận Quà Người Tuyết -> " + gift.ReasonVi + "!").ConfigureAwait(false);
        return true;
    }

    internal async ValueTask ApplySantaBuffAsync(Player player, S6EventsConfiguration cfg, short npcNumber)
    {
        // The NPC number modulo 3 picks the buff: 468 gives 0 → Santa Healing, 469 gives 1 → Santa
        // Protection, 470 gives 2 → Blessing of Christmas, and the cycle repeats up to 475.
        var kind = (npcNumber % 3) switch
        {
            0 => XMasBuffKind.SantaHealing,
            1 => XMasBuffKind.SantaProtection,
            _ => XMasBuffKind.BlessingOfChristmas
        };

        // The player's level scales the power-ups and defaults to 1 without attributes.
        int level = (int)(player.Attributes?[Stats.Level] ?? 1f);
        // Duration is clamped to 60 seconds through 24 hours, whatever the configuration says.
        var duration = TimeSpan.FromSeconds(Math.Clamp(cfg.XMasBuffDurationSeconds, 60, 86400));

        // A configured magic effect whose number equals the buff kind is preferred. Otherwise an
        // ad-hoc definition is built that ends on death and sends its duration to the client.
        var definition = player.GameContext.Configuration.MagicEffects?.FirstOrDefault(e => e.Number == (byte)kind)
            ?? new MagicEffectDefinition { Number = (byte)kind, Name = kind.ToString(), StopByDeath = true, SendDuration = true };

        var powerUps = XMasSantaEngine.BuildBuffPowerUps(kind, level);
        await player.MagicEffectList.AddEffectAsync(new MagicEffect(duration, definition, powerUps)).ConfigureAwait(false);

        var (msgEn, msgVi) = kind switch
        {
            XMasBuffKind.SantaHealing => ("Santa Healing (+500 Max Life) applied!", "Đã nhận Chúc Phúc Hồi Sinh (+500 Sinh Lực tối đa)!"),
            XMasBuffKind.SantaProtection => ("Santa Protection (+500 Max Mana) applied!", "Đã nhận Bảo Hộ Giáng Sinh (+500 Mana tối đa)!"),
            _ => ("Blessing of Christmas (+Damage & Defense) applied!", "Đã nhận Phép Lành Giáng Sinh (+Sát thương & Phòng thủ)!")
        };
        await SendLocalizedBlueAsync(player, msgEn, msgVi).ConfigureAwait(false);
    }

    internal async ValueTask<bool> PerformMiningAttemptAsync(Player player, S6EventsConfiguration cfg, MiningTwinkleType twinkle, int stage)
    {
        var inventory = player.Inventory;
        // Mining needs a Pandora Pick anywhere among the inventory items, not only in an equipped
        // slot.
        if (inventory is null) return false;

        // Pandora Pick is Group 0 Number 41
        var pick = inventory.Items.FirstOrDefault(i => i.Definition is { Group: 0, Number: 41 });
        if (pick is null)
        {
            await SendLocalizedBlueAsync(player, "Equip or carry Pandora Pick (0-41) to mine.", "Cần mang theo Cuốc Pandora (0-41) để đào khoáng.").ConfigureAwait(false);
            return false;
        }

        // The durability cost depends only on twinkle size. The pick must hold at least that much
        // before an attempt is allowed.
        int cost = MiningSystemEngine.GetDurabilityCost(twinkle);
        if (pick.Durability < cost)
        {
            await SendLocalizedBlueAsync(player, $"Pandora Pick needs {cost} durability (has {(int)pick.Durability}). Use /mine repair.", $"Cuốc Pandora cần {cost} độ bền (hiện còn {(int)pick.Durability}). Dùng /mine repair để sửa.").ConfigureAwait(false);
            return false;
        }

        // Durability is spent before the success roll, so failed attempts also wear the pick.
        pick.Durability -= cost;
        await player.InvokeViewPlugInAsync<IItemDurabilityChangedPlugIn>(p => p.ItemDurabilityChangedAsync(pick, true)).ConfigureAwait(false);

        // The denominator is kept at 1 or more so that the roll range is never empty. With
        // denominator 100 and a stage rate of 30, rolls below 30 succeed, about 30%.
        int denom = Math.Max(1, cfg.MiningChanceDenominator);
        int rate = MiningSystemEngine.GetStageSuccessRate(cfg, twinkle, stage);
        if (Rand.NextInt(0, denom) >= rate)
        {
            await SendLocalizedBlueAsync(player, $"Mining ({twinkle}, Stage {stage}) yielded no jewels.", $"Đào khoáng ({twinkle}, Tầng {stage}) chưa trúng ngọc.").ConfigureAwait(false);
            return false;
        }

        // The jackpot is possible only at stage 5 and needs a second, independent roll against the
        // twinkle's jackpot rate.
        bool jackpot = stage == 5 && Rand.NextInt(0, denom) < MiningSystemEngine.GetPandoraJackpotRate(cfg, twinkle);
        int totalBless = MiningSystemEngine.GetRewardBlessTotal(twinkle, stage, jackpot);
        // The total count of Jewels of Bless is split into payout items, and each is delivered
        // separately with its own reference, so a full bag queues each part on its own.
        var payouts = MiningSystemEngine.BuildBlessPayoutItems(totalBless);

        foreach (var payout in payouts)
        {
            await DeliverRewardAsync(player.GameContext, player, player.Account?.LoginName ?? string.Empty, player.SelectedCharacter?.Name ?? string.Empty, 0, 0, default, payout.ItemGroup, payout.ItemNumber, payout.ItemLevel, payout.ItemCount, payout.ReasonEn, payout.ReasonVi, cfg, $"s6-mine-{Guid.NewGuid():N}").ConfigureAwait(false);
        }

        // A jackpot is announced to every player in the context, while a normal success is told
        // only to the miner.
        if (jackpot)
        {
            var charName = player.SelectedCharacter?.Name ?? "Miner";
            await BroadcastGoldenAsync(player.GameContext, $"[Mining] {charName} struck Pandora Jackpot: {totalBless} Jewel of Bless!", $"[Đào Khoáng] {charName} trúng Nổ Hũ Pandora: {totalBless} Ngọc Ước Nguyện!").ConfigureAwait(false);
        }
        else
        {
            await SendLocalizedBlueAsync(player, $"Mining succeeded ({twinkle}, Stage {stage}) -> {totalBless} Jewel of Bless!", $"Đào khoáng thành công ({twinkle}, Tầng {stage}) -> Nhận {totalBless} Ngọc Ước Nguyện!").ConfigureAwait(false);
        }
        return true;
    }

    internal async ValueTask StartLorenDeepAsync(IGameContext gameContext, S6EventsConfiguration cfg, DateTime nowUtc)
    {
        // The assault type is drawn from the two configured weights with one random roll.
        _lorenType = LorenDeepEngine.SelectAssaultType(
            cfg.LorenDeepCommonAssaultWeight,
            cfg.LorenDeepSpecialRaidWeight,
            Rand.NextDouble());
        _lorenWave = 1;
        _lorenStartedUtc = nowUtc;
        // Duration is clamped to 5–120 minutes. Waves 2 and 3 come at 10 and 20 minutes (see
        // TickLorenDeepAsync), so a 15-minute assault only reaches wave 2.
        _lorenDeadlineUtc = nowUtc.AddMinutes(Math.Clamp(cfg.LorenDeepDurationMinutes, 5, 120));
        _lorenActive = true;

        var typeEn = _lorenType == LorenDeepEngine.AssaultType.SpecialRaid ? "Special Raid" : "Common Assault";
        var typeVi = _lorenType == LorenDeepEngine.AssaultType.SpecialRaid ? "Tập Kích Đặc Biệt" : "Tổng Tấn Công";

        await BroadcastGoldenAsync(gameContext,
            "Loren Deep (" + typeEn + ") has begun in Valley of Loren — Wave 1!",
            "Loren Deep (" + typeVi + ") đã bắt đầu tại Thung Lũng Loren — Đợt 1!").ConfigureAwait(false);
        // Wave 1 spawns right away. Later waves are left to the tick.
        await SpawnLorenWaveAsync(gameContext, cfg, 1).ConfigureAwait(false);
    }

    internal async ValueTask BeginLmsFightOrCancelAsync(IGameContext gameContext, S6EventsConfiguration cfg)
    {
        // At least two entrants are always required, even if LmsMinPlayers is configured lower.
        if (_lmsContestants.Count < Math.Max(2, cfg.LmsMinPlayers))
        {
            // The phase is set to Idle and the contestant list is snapshotted and cleared before
            // any await, so kills and disconnects arriving during the refunds no longer affect
            // this round.
            _lmsPhase = LmsPhase.Idle;
            var contestants = _lmsContestants.Keys.ToList();
            _lmsContestants.Clear();
            await BroadcastGoldenAsync(gameContext,
                "Last Man Standing cancelled due to insufficient contestants.",
                "Chiến Trường Sinh Tử bị hủy do chưa đủ số người tham gia.").ConfigureAwait(false);
            foreach (var entrant in contestants)
            {
                // A refund is paid only when a positive fee was recorded. The money view refreshes
                // only when the credit succeeds.
                if (_lmsPaidFees.TryRemove(entrant, out var fee) && fee > 0)
                {
                    if (entrant.TryAddMoney(fee))
                    {
                        await entrant.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
                    }
                }
                // Every entrant is sent back to the return point, whether or not they paid.
                await WarpBackToSafezoneAsync(entrant, cfg).ConfigureAwait(false);
            }
            _lmsPaidFees.Clear();
            return;
        }

        // Once the fight begins, fees are no longer refundable, so the records are dropped.
        _lmsPaidFees.Clear();
        _lmsPhase = LmsPhase.Fighting;
        // The fight deadline is clamped to 1–60 minutes. At that time CheckLmsCompletionAsync
        // forces a result.
        _phaseDeadlineUtc = DateTime.UtcNow.AddMinutes(Math.Clamp(cfg.LmsDurationMinutes, 1, 60));
        await BroadcastGoldenAsync(gameContext,
            $"Last Man Standing BEGINS! {_lmsContestants.Count} fighters — last survivor wins!",
            $"Chiến Trường Sinh Tử BẮT ĐẦU! {_lmsContestants.Count} chiến binh — người cuối cùng sẽ chiến thắng!").ConfigureAwait(false);
    }

    private async ValueTask<bool> ExchangeTokensAsync(Player player, S6EventsConfiguration cfg, bool isCherryBlossom, int requestedCount)
    {
        // The flag is checked again here because the command path reaches this method without the
        // NPC branch's switch check.
        var enabled = isCherryBlossom ? cfg.CherryBlossomEnabled : cfg.LuckyCoinEnabled;
        if (!enabled)
        {
            await SendLocalizedBlueAsync(player, "This exchange is currently disabled.", "Tính năng đổi thưởng này hiện đang tắt.").ConfigureAwait(false);
            return false;
        }

        var group = isCherryBlossom ? cfg.CherryBlossomItemGroup : cfg.LuckyCoinItemGroup;
        var number = isCherryBlossom ? cfg.CherryBlossomItemNumber : cfg.LuckyCoinItemNumber;
        var tiers = isCherryBlossom ? cfg.CherryBlossomTiers : cfg.LuckyCoinTiers;

        var owned = S6EventsEngine.CountStackedItems(player.Inventory, group, number);
        // The tier is chosen from the tokens owned and the requested count. Null means nothing is
        // affordable, and the player is then told the available tier sizes.
        var tier = S6EventsEngine.SelectAffordableTier(tiers, owned, requestedCount);
        if (tier is null)
        {
            // Required counts are listed in ascending order joined by '/'. For example, tiers of
            // 30, 10 and 50 show as "10/30/50", and "-" is shown when no tiers are configured.
            var minRequired = tiers.Count == 0 ? "-" : string.Join('/', tiers.Select(t => t.RequiredCount).OrderBy(x => x));
            await SendLocalizedBlueAsync(player, $"You have {owned} tokens. Need tier count: {minRequired}.", $"Bạn hiện có {owned} vật phẩm. Các mốc đổi: {minRequired}.").ConfigureAwait(false);
            return false;
        }

        // The reward is picked before any tokens are consumed, so a tier with an empty reward list
        // leaves the player's tokens untouched.
        var reward = S6EventsEngine.PickWeightedReward(tier.Rewards, Rand.NextDouble());
        if (reward is null)
        {
            await SendLocalizedBlueAsync(player, "No rewards are configured for that tier.", "Chưa cấu hình phần thưởng cho mốc này.").ConfigureAwait(false);
            return false;
        }

        // Tokens are consumed before delivery. From here on a bag-full situation is handled by the
        // reward queue, not by giving the tokens back.
        if (!await S6EventsEngine.TryConsumeStackedItemsAsync(player, group, number, tier.RequiredCount).ConfigureAwait(false))
        {
            await SendLocalizedBlueAsync(player, "Failed to consume required exchange items.", "Không thể trừ đủ vật phẩm đổi thưởng.").ConfigureAwait(false);
            return false;
        }
        await DeliverRewardAsync(player.GameContext,
            player,
            player.Account?.LoginName ?? string.Empty,
            player.SelectedCharacter?.Name ?? string.Empty,
            reward.Zen, reward.Coins, reward.CoinType, reward.ItemGroup, reward.ItemNumber, reward.ItemLevel, reward.ItemCount,
            reward.NameEn, reward.NameVi, cfg, $"s6-ex-{(isCherryBlossom ? "cb" : "lc")}-{Guid.NewGuid():N}").ConfigureAwait(false);

        await SendLocalizedBlueAsync(player,
            $"Exchanged {tier.RequiredCount} tokens -> Received: {reward.NameEn}!",
            $"Đã đổi {tier.RequiredCount} vật phẩm -> Nhận: {reward.NameVi}!").ConfigureAwait(false);
        return true;
    }

    private async ValueTask StartLmsRegistrationAsync(IGameContext gameContext, S6EventsConfiguration cfg)
    {
        lock (_roundLock)
        {
            // All per-round state is reset together under the lock, so a new round never inherits
            // contestants or fees from a previous one.
            _lmsContestants.Clear();
            _lmsPaidFees.Clear();
            _activeRoundId = Guid.NewGuid().ToString("N");
            _lmsPhase = LmsPhase.Registration;
            // The registration window is clamped to 1–15 minutes. The broadcast below shows the
            // raw configured value.
            _phaseDeadlineUtc = DateTime.UtcNow.AddMinutes(Math.Clamp(cfg.LmsRegistrationMinutes, 1, 15));
        }

        await BroadcastGoldenAsync(gameContext,
            $"Last Man Standing registration is OPEN for {cfg.LmsRegistrationMinutes} min(s)! Type /lms to join!",
            $"Chiến Trường Sinh Tử (LMS) ĐÃ MỞ đăng ký trong {cfg.LmsRegistrationMinutes} phút! Gõ /lms để tham gia!").ConfigureAwait(false);
    }

    private async ValueTask CheckLmsCompletionAsync(IGameContext gameContext, S6EventsConfiguration cfg, bool timedOut)
    {
        // Completion is checked only during a fight. Calls from kill or disconnect hooks at any
        // other time do nothing.
        if (_lmsPhase != LmsPhase.Fighting)
        {
            return;
        }

        // The snapshot fixes the survivors and their kill counts before the phase is reset.
        var survivors = _lmsContestants.ToArray();
        // The round continues while two or more survivors remain, unless the deadline has passed.
        if (survivors.Length > 1 && !timedOut)
        {
            return;
        }

        // The phase is reset and the contestants are cleared before the awaited payout, so
        // overlapping kill or tick calls see Idle and return.
        _lmsPhase = LmsPhase.Idle;
        _lmsContestants.Clear();

        if (survivors.Length == 0)
        {
            await BroadcastGoldenAsync(gameContext,
                "Last Man Standing ended with no survivors.",
                "Chiến Trường Sinh Tử kết thúc không có người sống sót.").ConfigureAwait(false);
            return;
        }

        // With one survivor, that survivor wins. On timeout with several survivors, the one with
        // the most kills wins, and a tie goes to whichever comes first in the snapshot's order.
        var winnerPair = survivors.OrderByDescending(kv => kv.Value).First();
        var winner = winnerPair.Key;
        var kills = winnerPair.Value;

        var charName = winner.SelectedCharacter?.Name ?? "Hero";
        var loginName = winner.Account?.LoginName ?? string.Empty;

        await DeliverRewardAsync(gameContext,
            winner,
            loginName,
            charName,
            cfg.LmsRewardZen,
            cfg.LmsRewardCoins,
            cfg.LmsRewardCoinType,
            cfg.LmsRewardItemGroup,
            cfg.LmsRewardItemNumber,
            cfg.LmsRewardItemLevel,
            cfg.LmsRewardItemCount,
            "Last Man Standing Winner Reward",
            "Phần Thưởng Vô Địch Chiến Trường Sinh Tử",
            cfg,
            $"s6-lms-{_activeRoundId}").ConfigureAwait(false);

        GetStore(cfg).RecordLmsWin(new S6EventsLmsWinEntry
        {
            CompletedAtUtc = DateTime.UtcNow,
            LoginName = loginName,
            CharacterName = charName,
            Participants = Math.Max(1, survivors.Length + kills),
            Kills = kills,
            RewardSummary = $"{cfg.LmsRewardCoins} {cfg.LmsRewardCoinType}, {cfg.LmsRewardZen:N0} Zen"
        });

        await BroadcastGoldenAsync(gameContext,
            $"[LMS] {charName} is the Last Man Standing champion ({kills} KOs)!",
            $"[LMS] {charName} đã vô địch Chiến Trường Sinh Tử ({kills} hạ gục)!").ConfigureAwait(false);

        // Only the winner is warped to the return point here.
        await WarpBackToSafezoneAsync(winner, cfg).ConfigureAwait(false);
    }

    internal async ValueTask DeliverRewardAsync(
        IGameContext gameContext,
        Player? player,
        string loginName,
        string characterName,
        uint zen,
        int coins,
        CashShopCoinType coinType,
        int itemGroup,
        short itemNumber,
        byte itemLevel,
        int itemCount,
        string reasonEn,
        string reasonVi,
        S6EventsConfiguration cfg,
        string reference)
    {
        // Coins are granted only when there is a login name to credit. They skip the goods queue
        // entirely.
        if (coins > 0 && !string.IsNullOrWhiteSpace(loginName))
        {
            await MissionCoinGranter.GrantRewardAsync(gameContext, new CoinGrant(loginName, coinType, coins, reasonEn, reference), GrantedBy).ConfigureAwait(false);
        }

        // Goods exist when there is positive Zen, or an item with group 0 or higher and a positive
        // count. A negative group means no item, so Zen-only or coin-only rewards never create an
        // item entry.
        if (zen > 0 || (itemGroup >= 0 && itemCount > 0))
        {
            var owed = new S6EventsOwedReward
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
            await QueueAndDeliverGoodsAsync(gameContext, player, owed, cfg, reference).ConfigureAwait(false);
        }
    }

    /// <summary>Durably queues an S6 goods reward before the server tries to deliver it.</summary>
    private async ValueTask QueueAndDeliverGoodsAsync(
        IGameContext gameContext,
        Player? player,
        S6EventsOwedReward owed,
        S6EventsConfiguration cfg,
        string reference)
    {
        // The live player is used only when their account login matches the reward's login,
        // ignoring case. Otherwise the reward is handled as for an offline recipient.
        if (player?.Account?.LoginName is not { } liveLogin
            || !string.Equals(liveLogin, owed.LoginName, StringComparison.OrdinalIgnoreCase))
        {
            player = null;
        }

        // The account id comes from the live account when there is one, and otherwise is looked up
        // by login name in the ledger.
        var accountId = player?.Account is { } account
            ? account.GetId()
            : await EventRewardLedger.AccountIdOfAsync(gameContext, owed.LoginName).ConfigureAwait(false);
        // The reward id is derived from the kind, reference, login and character, and is written
        // into the payload so the queued entry and its id match.
        var rewardId = EventRewardLedger.RewardIdFor(WaitingRewardKind, reference, owed.LoginName, owed.CharacterName);
        owed.RewardId = rewardId.ToString("N");
        var logger = gameContext.LoggerFactory.CreateLogger<S6EventsPlugIn>();
        // Durable before delivery.
        if (!await EventRewardLedger.QueueAsync(gameContext, accountId, WaitingRewardKind, rewardId, owed.CharacterName,
                JsonSerializer.Serialize(owed), logger).ConfigureAwait(false))
        {
            // When the ledger refuses the entry, the goods are delivered directly if possible, and
            // otherwise kept in the local store for DeliverWaitingGoodsAsync to move into the
            // ledger later.
            if (player is not null && await S6EventsEngine.TryDeliverGoodsAsync(player, owed).ConfigureAwait(false))
            {
                return;
            }

            GetStore(cfg).QueueOwedReward(owed);
            if (player is not null)
            {
                await SendLocalizedBlueAsync(
                    player,
                    "Bag full or Zen capped — your event reward has been saved to Owed Rewards and will deliver automatically once space is free.",
                    "Túi đầy hoặc kịch Zen — phần thưởng đã được lưu chờ nhận và sẽ tự phát khi còn chỗ trống.").ConfigureAwait(false);
            }
            return;
        }

        // An offline recipient keeps the queued entry until their next world entry triggers
        // DeliverWaitingGoodsAsync.
        if (player is null)
        {
            return;
        }

        // This also flushes older waiting goods. Success for this reward is judged by whether its
        // own id appears among the delivered ids.
        var delivered = await DeliverWaitingGoodsAsync(player, cfg, false).ConfigureAwait(false);
        if (!delivered.Contains(rewardId))
        {
            await SendLocalizedBlueAsync(
                player,
                "Bag full or Zen capped — your event reward has been saved to Owed Rewards and will deliver automatically once space is free.",
                "Túi đầy hoặc kịch Zen — phần thưởng đã được lưu chờ nhận và sẽ tự phát khi còn chỗ trống.").ConfigureAwait(false);
        }
    }

    /// <summary>Moves stored S6 goods into the reward ledger and delivers the pending ones to the player.</summary>
    private async ValueTask<HashSet<Guid>> DeliverWaitingGoodsAsync(Player player, S6EventsConfiguration cfg, bool announce)
    {
        // Both the ledger queue and the delivery need an account login and a non-empty account id,
        // so without them nothing is moved or delivered.
        if (string.IsNullOrWhiteSpace(player.Account?.LoginName) || player.Account?.GetId() == Guid.Empty)
        {
            return [];
        }

        var store = GetStore(cfg);
        var logger = player.GameContext.LoggerFactory.CreateLogger<S6EventsPlugIn>();
        // Goods parked in the local store for this login and character are moved into the ledger.
        // A store entry is removed only after the ledger accepts it, so a failed queue leaves it
        // for the next attempt.
        foreach (var owed in store.GetOwedRewardsFor(player.Account!.LoginName, player.SelectedCharacter?.Name))
        {
            var storedId = owed.RewardId;
            // The stored id is mapped to a ledger id and written back into the payload before
            // serialising, so the ledger entry carries its own id.
            var rewardId = EventRewardLedger.IdOfStoredReward(WaitingRewardKind, storedId);
            owed.RewardId = rewardId.ToString("N");
            if (await EventRewardLedger.QueueAsync(player.GameContext, player.Account!.GetId(), WaitingRewardKind, rewardId, owed.CharacterName,
                    JsonSerializer.Serialize(owed), logger).ConfigureAwait(false))
            {
                store.RemoveOwedReward(storedId);
            }
        }

        // The callback reports success only when the payload deserialises and the goods fit. Any
        // other result leaves the entry pending for a later call.
        var delivered = await EventRewardLedger.DeliverPendingAsync(player, WaitingRewardKind, async payload =>
        {
            var owed = JsonSerializer.Deserialize<S6EventsOwedReward>(payload);
            return owed is not null && await S6EventsEngine.TryDeliverGoodsAsync(player, owed).ConfigureAwait(false);
        }).ConfigureAwait(false);

        // Announcements are sent only on world entry. Calls from QueueAndDeliverGoodsAsync stay
        // silent and send their own bag-full notice.
        if (announce)
        {
            foreach (var (_, payload) in delivered)
            {
                var owed = JsonSerializer.Deserialize<S6EventsOwedReward>(payload);
                if (owed is not null)
                {
                    await SendLocalizedBlueAsync(player, $"Delivered queued event reward: {owed.ReasonEn}.", $"Đã phát phần thưởng sự kiện còn nợ: {owed.ReasonVi}.").ConfigureAwait(false);
                }
            }
        }

        // Only the delivered reward ids are returned, for the membership check in
        // QueueAndDeliverGoodsAsync.
        return [.. delivered.Select(d => d.Item1)];
    }

    private async ValueTask WarpToArenaAsync(Player player, S6EventsConfiguration cfg)
    {
        // The configured arena map is used when present, otherwise map 0. If neither exists the
        // player stays registered but is not moved.
        var map = player.GameContext.Configuration.Maps.FirstOrDefault(m => m.Number == cfg.LmsArenaMapNumber)
            ?? player.GameContext.Configuration.Maps.FirstOrDefault(m => m.Number == 0);
        if (map is null)
        {
            return;
        }

        // A one-tile gate, with X1 = X2 and Y1 = Y2, sends the player to the exact configured
        // arena point.
        await player.WarpToAsync(new ExitGate
        {
            Map = map,
            X1 = cfg.LmsArenaX,
            X2 = cfg.LmsArenaX,
            Y1 = cfg.LmsArenaY,
            Y2 = cfg.LmsArenaY
        }).ConfigureAwait(false);
    }

    private async ValueTask WarpBackToSafezoneAsync(Player player, S6EventsConfiguration cfg)
    {
        // The return point works like the arena warp: the configured map, otherwise map 0, and no
        // warp when neither exists.
        var map = player.GameContext.Configuration.Maps.FirstOrDefault(m => m.Number == cfg.LmsReturnMapNumber)
            ?? player.GameContext.Configuration.Maps.FirstOrDefault(m => m.Number == 0);
        if (map is null)
        {
            return;
        }

        await player.WarpToAsync(new ExitGate
        {
            Map = map,
            X1 = cfg.LmsReturnX,
            X2 = cfg.LmsReturnX,
            Y1 = cfg.LmsReturnY,
            Y2 = cfg.LmsReturnY
        }).ConfigureAwait(false);
    }

    private async ValueTask BroadcastGoldenAsync(IGameContext gameContext, string en, string vi)
    {
        await gameContext.ForEachPlayerAsync(async recipient =>
        {
            // Each recipient gets the Vietnamese text when their culture's two-letter language is
            // "vi", and the English text otherwise.
            bool isVi = string.Equals(recipient.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            await recipient.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(isVi ? vi : en, MessageType.GoldenCenter)).ConfigureAwait(false);
        }).ConfigureAwait(false);
    }

    private ValueTask SendLocalizedBlueAsync(Player player, string en, string vi)
    {
        // The same language rule as the broadcast, applied to one player, shown as a blue message.
        bool isVi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
        return player.ShowBlueMessageAsync(isVi ? vi : en);
    }

    /// <summary>
    /// Every store user goes through here, so the store is opened at most once per plug-in
    /// instance.
    /// </summary>
    private S6EventsStore GetStore(S6EventsConfiguration cfg)
        => _store ??= S6EventsStore.Open(cfg.FileName);

    private async ValueTask<bool> RepairPandoraPickAsync(Player player, S6EventsConfiguration cfg)
    {
        var inventory = player.Inventory;
        if (inventory is null) return false;

        var pick = inventory.Items.FirstOrDefault(i => i.Definition is { Group: 0, Number: 41 });
        if (pick is null)
        {
            await SendLocalizedBlueAsync(player, "No Pandora Pick found to repair.", "Không tìm thấy Cuốc Pandora để sửa.").ConfigureAwait(false);
            return false;
        }

        // The durability cap is clamped to 1–255, the range that fits the byte cast used when
        // writing the new value.
        int maxDur = Math.Clamp(cfg.MiningRepairMaxDurability, 1, 255);
        if (pick.Durability >= maxDur)
        {
            await SendLocalizedBlueAsync(player, $"Pandora Pick is already at cap durability ({maxDur}).", $"Cuốc Pandora đã đạt độ bền tối đa ({maxDur}).").ConfigureAwait(false);
            return false;
        }

        // The first inventory item with a positive repair value is consumed, one unit of it. Only
        // one repair happens per command.
        foreach (var item in inventory.Items)
        {
            if (item.Definition is null)
                continue;

            int repairAmount = MiningSystemEngine.GetRepairAmount(item.Definition.Group, item.Definition.Number, item.Level);
            if (repairAmount > 0)
            {
                if (await S6EventsEngine.TryConsumeStackedItemsAsync(player, item.Definition.Group, item.Definition.Number, 1).ConfigureAwait(false))
                {
                    // The new durability is capped. For example, a cap of 100, current durability
                    // 80 and repair value 30 gives 100, not 110.
                    pick.Durability = (byte)Math.Min(maxDur, (int)pick.Durability + repairAmount);
                    await player.InvokeViewPlugInAsync<IItemDurabilityChangedPlugIn>(p => p.ItemDurabilityChangedAsync(pick, true)).ConfigureAwait(false);
                    await SendLocalizedBlueAsync(player, $"Repaired Pandora Pick +{repairAmount} (durability {(int)pick.Durability}/{maxDur}).", $"Đã sửa Cuốc Pandora +{repairAmount} (độ bền {(int)pick.Durability}/{maxDur}).").ConfigureAwait(false);
                    return true;
                }
            }
        }

        // This is reached when no item gives a positive repair value, or when no such item could
        // be consumed.
        await SendLocalizedBlueAsync(player, "Need Jewel of Bless or Bless Bundle in inventory to repair.", "Cần Ngọc Ước Nguyện hoặc Cụm Ngọc trong túi để sửa Cuốc Pandora.").ConfigureAwait(false);
        return false;
    }

    private ValueTask SendRummyStatusAsync(Player player, MuRummyGameState game)
    {
        // Hand positions are shown 1-based, matching the numbers that "/rummy match" expects.
        var handStr = string.Join(", ", game.Hand.Select((c, i) => $"[{i+1}] C{c.Color}-#{c.Number}"));
        return SendLocalizedBlueAsync(player,
            $"Mu Rummy Score {game.Score} | Deck {game.Deck.Count} | Hand: {handStr}",
            $"Mu Rummy Điểm {game.Score} | Bộ {game.Deck.Count} | Bài: {handStr}");
    }

    private async ValueTask TickLorenDeepAsync(IGameContext gameContext, S6EventsConfiguration cfg, DateTime nowUtc)
    {
        // While inactive, a due daily slot starts an assault only when the store lets it be
        // claimed, so one slot never starts twice.
        if (!_lorenActive)
        {
            var slot = S6EventsEngine.ResolveDueScheduleSlot(cfg.LorenDeepDailyTimes, cfg.TimeZone, nowUtc);
            if (slot is not null && GetStore(cfg).TryClaimLorenScheduleSlot(slot))
            {
                await StartLorenDeepAsync(gameContext, cfg, nowUtc).ConfigureAwait(false);
            }
            return;
        }

        // The deadline is checked before the waves, so no wave spawns once time is up.
        if (nowUtc >= _lorenDeadlineUtc)
        {
            await EndLorenDeepAsync(gameContext).ConfigureAwait(false);
            return;
        }

        double elapsedMinutes = (nowUtc - _lorenStartedUtc).TotalMinutes;
        // Wave 2 comes at 10 minutes and wave 3 at 20 minutes after start. Because of else-if, at
        // most one wave advances per tick, and a late tick catches up on the next one.
        if (_lorenWave < 2 && elapsedMinutes >= 10.0)
        {
            _lorenWave = 2;
            await BroadcastGoldenAsync(gameContext, "Loren Deep — Wave 2 monsters arriving!", "Loren Deep — Đợt quái thứ 2 đã xuất hiện!").ConfigureAwait(false);
            await SpawnLorenWaveAsync(gameContext, cfg, 2).ConfigureAwait(false);
        }
        else if (_lorenWave < 3 && elapsedMinutes >= 20.0)
        {
            _lorenWave = 3;
            await BroadcastGoldenAsync(gameContext, "Loren Deep — Final Wave 3 has arrived!", "Loren Deep — Đợt cuối cùng thứ 3 đã xuất hiện!").ConfigureAwait(false);
            await SpawnLorenWaveAsync(gameContext, cfg, 3).ConfigureAwait(false);
        }
    }

    private async ValueTask SpawnLorenWaveAsync(IGameContext gameContext, S6EventsConfiguration cfg, int wave)
    {
        // The configured Loren map is fetched, and can be created if not yet loaded because of the
        // true argument. If it cannot be obtained the wave is skipped.
        var map = await gameContext.GetMapAsync((ushort)cfg.LorenDeepMapNumber, true).ConfigureAwait(false);
        if (map is null)
        {
            return;
        }

        var entries = LorenDeepEngine.GetWaveSpawns(_lorenType, wave);
        foreach (var entry in entries)
        {
            // Spawn entries whose monster number has no definition are skipped.
            var def = gameContext.Configuration.Monsters.FirstOrDefault(m => m.Number == entry.MonsterNumber);
            if (def is null)
            {
                continue;
            }

            for (int i = 0; i < entry.Count; i++)
            {
                // Each monster first tries a random tile in x 60–132 and y 28–101. A tile whose AI
                // grid value is 1 is used as is, and otherwise the terrain supplies a random
                // walkable point. When neither yields a point, that monster is skipped.
                var rx = (byte)Rand.NextInt(60, 133);
                var ry = (byte)Rand.NextInt(28, 102);
                var spawnPoint = map.Terrain.AIgrid[rx, ry] == 1
                    ? new Point(rx, ry)
                    : map.Terrain.RandomWalkableCoordinate;

                if (spawnPoint is null)
                {
                    continue;
                }

                // Each monster gets its own one-tile spawn area with quantity 1, so it appears
                // exactly at the chosen point.
                var area = new MonsterSpawnArea
                {
                    GameMap = map.Definition,
                    MonsterDefinition = def,
                    SpawnTrigger = SpawnTrigger.OnceAtEventStart,
                    Quantity = 1,
                    X1 = spawnPoint.Value.X,
                    X2 = spawnPoint.Value.X,
                    Y1 = spawnPoint.Value.Y,
                    Y2 = spawnPoint.Value.Y
                };

                // The monster is initialised, added to the map, and only then spawned, after which
                // it is tracked for removal when the assault ends.
                var monster = new Monster(area, def, map, gameContext.DropGenerator, new BasicMonsterIntelligence(), gameContext.PlugInManager, gameContext.PathFinderPool, null);
                monster.Initialize();
                await map.AddAsync(monster).ConfigureAwait(false);
                monster.OnSpawn();
                _lorenMobs.TryAdd(monster, 0);
            }
        }
    }

    private async ValueTask EndLorenDeepAsync(IGameContext gameContext)
    {
        // The flags are cleared first, so ticks and /loren report the assault as over while the
        // monsters are still being removed.
        _lorenActive = false;
        _lorenWave = 0;

        foreach (var mob in _lorenMobs.Keys.ToList())
        {
            // TryRemove ensures each tracked monster is removed from its map and disposed only
            // once.
            if (_lorenMobs.TryRemove(mob, out _))
            {
                await mob.CurrentMap.RemoveAsync(mob).ConfigureAwait(false);
                mob.Dispose();
            }
        }

        await BroadcastGoldenAsync(gameContext, "Loren Deep assault has ended.", "Sự kiện Quái Xâm Lăng Loren Deep đã kết thúc.").ConfigureAwait(false);
    }
}
