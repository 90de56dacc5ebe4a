/*
 * Runs character resets and relifes for three callers: NPC or chat commands through ResetAsync and
 * RelifeAsync, the client's reset panel through SendStateAsync and SetDelegatedAsync, and a
 * periodic server task that resets offline characters whose delegated reset is on. The reset paths
 * build a ResetSubject snapshot with SubjectOf, ask the ResetEngine from GetEngine for a plan, pay
 * it with TryPayAsync, apply it with Change, and persist the engine's store with Save. The engine
 * is cached per configuration object, so all callers share one engine and store until the
 * Configuration reference changes. The periodic task is gated by a due time and an interlocked
 * flag, so only one tick runs at a time. Entering the world from character selection reports any
 * delegated resets done while the player was away.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlugIns.CatchupCap;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.GameLogic.PlugIns.TopRaces;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Character;
using RENVOLOR.GameLogic.Views.NPC;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

/// <summary>The reset and relife rules: the NPC commands, the client's reset panel
/// and the delegated reset.</summary>
[PlugIn]
[Display(Name = "ResetOptionsPlugIn_Name", Description = "ResetOptionsPlugIn_Description", ResourceType = typeof(PlugInResources))]
[Guid("C4D91E27-6A35-4B8E-9F02-7E1A53B6D948")]
public class ResetOptionsPlugIn : IPeriodicTaskPlugIn, IPlayerStateChangedPlugIn, ISupportCustomConfiguration<ResetOptionsConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>The contexts this plugin ran in, by server id.</summary>
    private static readonly ConcurrentDictionary<byte, IGameContext> Contexts = new();

    /// <summary>
    /// Used only by DoAsync, which sends the character back to character selection after a reset
    /// when the configuration's LogOut is set.
    /// </summary>
    private readonly LogoutAction _logoutAction = new();
    /// <summary>
    /// Holds 0 or 1. ExecuteTaskAsync sets it with Interlocked.Exchange, so an overlapping tick
    /// sees 1 and returns at once. The finally block sets it back to 0.
    /// </summary>
    private int _running;
    /// <summary>
    /// The first delegated tick comes no sooner than 15 seconds after construction. Each tick that
    /// runs sets the next due time from Delegated.CheckSeconds.
    /// </summary>
    private DateTime _nextTickUtc = DateTime.UtcNow + TimeSpan.FromSeconds(15);
    /// <summary>
    /// The configuration object the engine was built from, paired with that engine. It stays null
    /// until the first GetEngine call.
    /// </summary>
    private (ResetOptionsConfiguration Configuration, ResetEngine Engine)? _engine;

    /// <summary>
    /// GetEngine replaces a null value with a default configuration. Assigning a new object here
    /// makes the next GetEngine call build a new engine.
    /// </summary>
    public ResetOptionsConfiguration Configuration { get; set; }

    /// <summary>The current context's plugin, when it's active.</summary>
    public static ResetOptionsPlugIn Get(IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<ResetOptionsPlugIn>().FirstOrDefault();

    /// <summary>The contexts this plugin ever ran in.</summary>
    public static IReadOnlyCollection<IGameContext> KnownContexts() => Contexts.Values.Distinct().ToList();

    public object CreateDefaultConfig() => new ResetOptionsConfiguration();

    /// <summary>The VIP level of a player: the higher of its own setting and its account's.</summary>
    public static int VipOf(Player player)
    {
        // A missing attribute set counts as 0. The attribute value is cast to int, so any fraction
        // is dropped.
        int own = (int)(player.Attributes?[Stats.IsVip] ?? 0);
        // The account's value is read at the current UTC time. For example, an own level of 1 and
        // an account level of 3 give 3.
        int fromAccount = player.Account == null ? 0 :
            (int)player.Account.GetAccountAttributeValue(Stats.IsVip, DateTime.UtcNow);
        return Math.Max(own, fromAccount);
    }

    /// <summary>The character of a player, or null when the game doesn't know it yet.</summary>
    public static ResetSubject SubjectOf(Player player)
    {
        // Template players, bots, accounts without a login name, players with no selected
        // character or an empty Guid id, and players whose attributes aren't loaded all give null.
        // Every caller treats null as nothing to do.
        if (player.IsTemplatePlayer || player.Account is not { IsBot: false } account
            || string.IsNullOrEmpty(account.LoginName) || player.SelectedCharacter is not { Id: { } id } character
            || id == Guid.Empty || player.Attributes == null)
            return null;
        // The item list is taken once here. CountItems therefore counts over the items present
        // when the subject was built, and items added or removed later aren't seen.
        var items = player.Inventory?.Items.ToList() ?? new List<Item>();
        // Resets comes from the Stats.Resets attribute, cast to int. Coins and the VIP level come
        // from the account as well as the player.
        return new ResetSubject
        {
            CharacterId = id.ToString(),
            Name = character.Name,
            Login = account.LoginName,
            Class = character.CharacterClass?.Number ?? 0,
            Level = player.Level,
            Resets = (int)player.Attributes[Stats.Resets],
            Zen = player.Money,
            Coins = ResetApplier.CoinsOf(account),
            VipLevel = VipOf(player),
            CountItems = cost => ResetApplier.Count(items, cost)
        };
    }

    /// <summary>The engine of the current configuration; rebuilt when an admin reloads it.</summary>
    public ResetEngine GetEngine()
    {
        // A null configuration is replaced by a default one and stored back, so later calls
        // compare against that same object.
        var configuration = Configuration ??= new ResetOptionsConfiguration();
        // The check is reference equality, not value equality. A reloaded configuration with
        // identical values still builds a new engine and reopens the store from FileName.
        if (_engine is var (currentConfiguration, currentEngine) && ReferenceEquals(currentConfiguration, configuration))
            return currentEngine;
        var engine = new ResetEngine(configuration, ResetStore.Open(configuration.FileName));
        _engine = (configuration, engine);
        return engine;
    }

    /// <summary>Sends the client the reset panel of the current character.</summary>
    public async ValueTask SendStateAsync(Player player, bool requested, string eventType = null,
        ResetResult? result = null, int count = 0)
    {
        // Offline players and players SubjectOf rejects get no panel; the method returns without
        // sending.
        var subject = player is OfflinePlayer ? null : SubjectOf(player);
        if (subject == null)
            return;
        // eventType, result and count describe what just happened; for example, the login note
        // passes "away" with the number of resets done while away.
        var json = ResetStateWriter.WriteState(GetEngine(), subject, DateTime.UtcNow,
            GiftCodesPlugIn.ItemNames(player.GameContext.Configuration), eventType, result, count);
        await player.InvokeViewPlugInAsync<IRenvolorResetsViewPlugIn>(p => p.ShowResetsAsync(json, requested)).ConfigureAwait(false);
    }

    /// <summary>
    /// Resets and relifes share DoAsync; only the relife flag differs.
    /// </summary>
    public ValueTask<bool> ResetAsync(Player player, NonPlayerCharacter npc = null) => DoAsync(player, npc, false);

    public ValueTask<bool> RelifeAsync(Player player, NonPlayerCharacter npc = null) => DoAsync(player, npc, true);

    /// <summary>Shows the reset plan of the current character.</summary>
    public async ValueTask InfoAsync(Player player)
    {
        var subject = SubjectOf(player);
        if (subject == null)
            return;
        var engine = GetEngine();
        var now = DateTime.UtcNow;
        var vietnamese = IsVietnamese(player);
        var names = GiftCodesPlugIn.ItemNames(player.GameContext.Configuration);
        // Planned as a game reset, but without the catch-up cap argument that DoAsync passes for a
        // real reset.
        var reset = engine.PlanReset(subject, now, ResetSource.Game);
        var record = engine.RecordOf(subject.CharacterId, now);
        // For example, Today 2 and DailyLimit 5 give "2/5". A limit of 0 shows only "2".
        string today = reset.DailyLimit > 0 ? $"{reset.Today}/{reset.DailyLimit}" : $"{reset.Today}";
        await player.ShowBlueMessageAsync(vietnamese
            ? $"Reset: {subject.Resets}, relife: {record.Relifes}, hôm nay: {today}{(reset.Vip ? " (VIP)" : string.Empty)}."
            : $"Resets: {subject.Resets}, relifes: {record.Relifes}, today: {today}{(reset.Vip ? " (VIP)" : string.Empty)}.").ConfigureAwait(false);
        // For these results, the next reset's level and cost are listed. Any other result is shown
        // as its result text instead.
        if (reset.Result is ResetResult.Ok or ResetResult.LevelTooLow or ResetResult.MaximumResets or ResetResult.DailyLimit or ResetResult.NotAllowed)
            await player.ShowBlueMessageAsync(vietnamese
                ? $"Reset lần {reset.ResetsAfter}: cấp {reset.RequiredLevel}, {ResetTexts.CostText(reset, true, names)}."
                : $"Reset {reset.ResetsAfter}: level {reset.RequiredLevel}, {ResetTexts.CostText(reset, false, names)}.").ConfigureAwait(false);
        else
            await player.ShowBlueMessageAsync(ResetTexts.ResultText(reset, vietnamese, names)).ConfigureAwait(false);
        // The relife line appears only when relife is enabled, and it is planned from the same
        // subject and time as the reset.
        if (engine.Configuration.Relife.Enabled)
        {
            var relife = engine.PlanRelife(subject, now);
            await player.ShowBlueMessageAsync(vietnamese
                ? $"Relife {relife.RelifesAfter}: cần {relife.ResetsNeeded} reset, cấp {relife.RequiredLevel}, {ResetTexts.CostText(relife, true, names)}."
                : $"Relife {relife.RelifesAfter}: {relife.ResetsNeeded} resets, level {relife.RequiredLevel}, {ResetTexts.CostText(relife, false, names)}.").ConfigureAwait(false);
        }
        if (engine.Configuration.Delegated.Enabled)
            await player.ShowBlueMessageAsync(vietnamese
                ? $"Ủy thác reset: {(record.Delegated ? "bật" : "tắt")} (/uythac on|off)."
                : $"Delegated reset: {(record.Delegated ? "on" : "off")} (/autoreset on|off).").ConfigureAwait(false);
        // The panel is refreshed too, marked as not requested, with the reset plan's result.
        await SendStateAsync(player, false, "info", reset.Result).ConfigureAwait(false);
    }

    /// <summary>Turns the delegated reset on, off or, with no value, tells it.</summary>
    public async ValueTask SetDelegatedAsync(Player player, bool? on, bool requested = false)
    {
        var subject = SubjectOf(player);
        if (subject == null)
            return;
        var engine = GetEngine();
        var vietnamese = IsVietnamese(player);
        // When the feature is off, nothing is changed: the player gets a notice and a panel event
        // with NotAllowed.
        if (!engine.Configuration.Delegated.Enabled)
        {
            await player.ShowBlueMessageAsync(vietnamese
                ? "Ủy thác reset đang tắt trên máy chủ này."
                : "Delegated resets are switched off on this server.").ConfigureAwait(false);
            await SendStateAsync(player, requested, "switch", ResetResult.NotAllowed).ConfigureAwait(false);
            return;
        }
        // A null on is a query: the current state is read from the engine, and nothing is stored,
        // saved or logged.
        bool value = on ?? engine.IsDelegated(subject.CharacterId);
        if (on != null)
        {
            engine.SetDelegated(subject, value);
            // Saved right after the switch so that it persists before the panel is sent.
            Save();
            player.Logger.LogInformation("Resets: {Player} switched the delegated reset {State}.",
                player, value ? "on" : "off");
        }
        await player.ShowBlueMessageAsync(ResetTexts.DelegatedText(value, vietnamese)).ConfigureAwait(false);
        await SendStateAsync(player, requested, "switch", ResetResult.Ok).ConfigureAwait(false);
    }

    /// <summary>The server loop: the delegated reset of offline players.</summary>
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var now = DateTime.UtcNow;
        // Every call registers its context, even calls that aren't due, under the server id or 0
        // for a non-server context. Contexts is static, so KnownContexts sees contexts from every
        // instance.
        Contexts[(gameContext as IGameServerContext)?.Id ?? 0] = gameContext;
        // Returns when the tick isn't due or another tick is running. Exchange sets the flag and
        // reads the old value in one step, so two concurrent callers can't both pass.
        if (now < _nextTickUtc || Interlocked.Exchange(ref _running, 1) == 1)
            return;
        try
        {
            var engine = GetEngine();
            // The next due time is set before the enabled check, so a disabled feature still polls
            // at this interval. The clamp keeps it within 5 to 3600 seconds: 2 becomes 5, and
            // 10000 becomes 3600.
            _nextTickUtc = now + TimeSpan.FromSeconds(Math.Clamp(engine.Configuration.Delegated.CheckSeconds, 5, 3600));
            if (!engine.Configuration.Delegated.Enabled)
                return;
            foreach (var player in gameContext.OfflinePlayerManager.OfflinePlayers)
            {
                // A failing player is logged, and the loop goes on with the next one.
                try { await TryDelegatedResetAsync(player).ConfigureAwait(false); }
                catch (Exception ex) { player.Logger.LogWarning(ex, "Resets: the delegated reset of {Player} failed.", player); }
            }
            // One store save per tick after all players. TryDelegatedResetAsync also saves after
            // each reset it does.
            Save();
        }
        catch (Exception ex) { gameContext.LoggerFactory.CreateLogger<ResetOptionsPlugIn>().LogError(ex, "Resets: the tick failed."); }
        finally { Interlocked.Exchange(ref _running, 0); }
    }

    /// <summary>
    /// Makes the next ExecuteTaskAsync call run at once, unless a tick is already running.
    /// </summary>
    public void ForceStart() => _nextTickUtc = DateTime.UtcNow;

    /// <summary>One delegated reset of an offline character; true when it was done.</summary>
    public async ValueTask<bool> TryDelegatedResetAsync(OfflinePlayer player)
    {
        var subject = SubjectOf(player);
        if (subject == null)
            return false;
        var engine = GetEngine();
        // Runs only when the feature is enabled on the server and switched on for this character.
        if (!engine.Configuration.Delegated.Enabled || !engine.IsDelegated(subject.CharacterId))
            return false;
        var now = DateTime.UtcNow;
        // Unlike a game reset, the source is Delegated; like DoAsync, it passes the catch-up daily
        // cap.
        var plan = engine.PlanReset(subject, now, ResetSource.Delegated,
            CatchupCapPlugIn.GetEffectiveDailyResetCap(player.GameContext, now));
        if (plan.Result != ResetResult.Ok)
        {
            // A level too low doesn't block: the delegated reset waits for the character to level up.
            if (plan.Result != ResetResult.LevelTooLow)
                engine.SetDelegatedBlocked(subject, plan.Result);
            // Any failed check returns false. Only a result other than LevelTooLow marks the
            // delegated reset blocked.
            return false;
        }
        // Payment can still fail after an Ok plan, for example with NotEnoughItems, NotEnoughZen
        // or NotEnoughCoins.
        var result = await TryPayAsync(player, plan).ConfigureAwait(false);
        if (result != ResetResult.Ok)
        {
            // A missing resource blocks the delegated reset.
            engine.SetDelegatedBlocked(subject, result);
            return false;
        }
        // The build is kept or cleared according to Delegated.KeepBuild; game resets always pass
        // false.
        Change(player, subject, plan, engine.Configuration.Delegated.KeepBuild, now, ResetSource.Delegated);
        player.Logger.LogInformation("Resets: delegated reset {Resets} of {Player} while offline leveling.",
            plan.ResetsAfter, player);
        // Notifies the level-up plug-in point, when there is one, with the player after its reset.
        player.GameContext.PlugInManager.GetPlugInPoint<ICharacterLevelUpPlugIn>()?.CharacterLeveledUp(player);
        // The character is saved first, then the reset store.
        await SaveProgressAsync(player).ConfigureAwait(false);
        Save();
        return true;
    }

    /// <summary>Tells a delegated reset, once, when the player enters the game.</summary>
    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only a real client moving from character selection into the world qualifies. The subject
        // is taken now, before the background task starts.
        if (player is not OfflinePlayer && currentState == PlayerState.EnteredWorld
            && previousState == PlayerState.CharacterSelection && SubjectOf(player) is { } subject)
            _ = Task.Run(async () =>
            {
                try
                {
                    var engine = GetEngine();
                    // A positive count leads to a store save, then a chat note and a panel event
                    // "away" carrying the count.
                    int count = engine.TakeDelegatedUntold(subject.CharacterId);
                    if (count > 0)
                    {
                        Save();
                        // subject.Resets is the value read when the player entered the world.
                        await player.ShowBlueMessageAsync(ResetTexts.AwayText(count, subject.Resets, IsVietnamese(player))).ConfigureAwait(false);
                        await SendStateAsync(player, false, "away", ResetResult.Ok, count).ConfigureAwait(false);
                    }
                }
                catch (Exception ex) { player.Logger.LogDebug(ex, "Resets: the note of {Player} wasn't sent.", player); }
            });
        // Returns at once; the note is sent by the background task.
        return ValueTask.CompletedTask;
    }

    /// <summary>Vietnamese when the player talks Vietnamese, English otherwise.</summary>
    private static bool IsVietnamese(Player player) => player.Culture.TwoLetterISOLanguageName == "vi";

    /// <summary>Saves the player right after a reset. A failed save is logged and left
    /// to the periodic save.</summary>
    private static async ValueTask SaveProgressAsync(Player player)
    {
        // A failed save is logged and not rethrown, so the reset already applied stays in place.
        try { await player.SaveProgressAsync().ConfigureAwait(false); }
        catch (Exception ex) { player.Logger.LogWarning(ex, "Resets: couldn't save {Player} right after the reset; the periodic save will retry.", player); }
    }

    /// <summary>Pays a plan: the zen, then the coins (through the account) and, last, the
    /// items; another result than Ok when a resource isn't there.</summary>
    private static async ValueTask<ResetResult> TryPayAsync(Player player, ResetPlan plan)
    {
        // Items are picked and checked first, before any zen is taken. A null list means some item
        // cost can't be met.
        var picked = ResetApplier.PickItems(player.Inventory?.Items ?? Enumerable.Empty<Item>(), plan);
        if (picked == null)
            return ResetResult.NotEnoughItems;
        // A zen cost above int.MaxValue is refused because it is later cast to int. For example,
        // 3,000,000,000 zen gives NotEnoughZen.
        if (plan.Zen > int.MaxValue || player.Money < plan.Zen)
            return ResetResult.NotEnoughZen;
        // A zero cost skips the removal. TryRemoveMoney can still fail after the balance check.
        if (plan.Zen > 0 && !player.TryRemoveMoney((int)plan.Zen))
            return ResetResult.NotEnoughZen;
        if (plan.Coins.Count > 0)
        {
            // With no account, or when the coins can't be taken, the zen is given back. No items
            // have been touched yet.
            if (player.Account is not { } account || !ResetApplier.TryTakeCoins(account, plan))
            {
                // The coins are missing: the zen goes back.
                if (plan.Zen > 0)
                    player.TryAddMoney((int)plan.Zen);
                return ResetResult.NotEnoughCoins;
            }
        }
        // The coins spent are recorded with the account.
        if (player.Account is { } paidAccount)
            ResetCoinHistory.Record(player.PersistenceContext, paidAccount, plan,
                plan.IsRelife ? CashShopBalanceReason.Relife : CashShopBalanceReason.Reset);
        // Items are destroyed only after the zen and coins are taken and the coins recorded.
        foreach (var item in picked)
            await player.DestroyInventoryItemAsync(item).ConfigureAwait(false);
        // Ok only after every resource has been taken.
        return ResetResult.Ok;
    }

    /// <summary>Everything a reset does to the character: attributes and records.</summary>
    private void Change(Player player, ResetSubject subject, ResetPlan plan, bool keepBuild, DateTime now,
        ResetSource source)
    {
        // Captured for the read and write lambdas passed to ResetApplier.Apply.
        var attributes = player.Attributes;
        // The top follows the character wherever the reset comes from, offline ones included.
        TopRacesPlugIn.ObserveCharacter(player.GameContext, subject.CharacterId, subject.Name,
            subject.Login, subject.Class, subject.Level, subject.Resets);
        // Apply reads and writes the player's attributes through these lambdas. keepBuild is false
        // for game resets and Delegated.KeepBuild for delegated ones.
        ResetApplier.Apply(player.SelectedCharacter, plan, keepBuild,
            a => attributes[a], (a, v) => attributes[a] = v);
        // Records the reset with its source.
        GetEngine().Record(subject, plan, now, source);
        // The realm's daily resets count for the catch-up cap, wherever the reset comes from.
        CatchupCapPlugIn.Get(player.GameContext)?.GetEngine().ObserveResets(subject.Name, plan.ResetsAfter, now);
        // And the top sees it: the resets live on the attributes, not on the character row.
        TopRacesPlugIn.ObserveCharacter(player.GameContext, subject.CharacterId, subject.Name,
            subject.Login, subject.Class, plan.LevelAfter, plan.ResetsAfter);
    }

    /// <summary>Does a reset or relife: checks and pays it, then either saves and logs the
    /// character out or saves, moves it home and updates the client's stats.</summary>
    private async ValueTask<bool> DoAsync(Player player, NonPlayerCharacter npc, bool relife)
    {
        // The language is chosen once for every message of this call.
        var vietnamese = IsVietnamese(player);
        // Without an NPC, messages go to chat; with one, they appear as the NPC's message.
        async ValueTask Say(string text)
        {
            if (npc == null)
                await player.ShowBlueMessageAsync(text).ConfigureAwait(false);
            else
                await player.InvokeViewPlugInAsync<IShowMessageOfObjectPlugIn>(p => p.ShowMessageOfObjectAsync(text, npc)).ConfigureAwait(false);
        }
        // A chat command is refused while the player's state isn't EnteredWorld. A call with an
        // NPC skips this check.
        if (player.PlayerState.CurrentState != PlayerState.EnteredWorld && npc == null)
        {
            await Say(player.GetLocalizedMessage("CantResetWithOpenedWindows")).ConfigureAwait(false);
            return false;
        }
        var subject = SubjectOf(player);
        // The character is kept for the home-position changes made after the reset.
        if (subject == null || player.SelectedCharacter is not { } character)
        {
            await Say(player.GetLocalizedMessage("NotEnteredTheGame")).ConfigureAwait(false);
            return false;
        }
        var engine = GetEngine();
        var names = GiftCodesPlugIn.ItemNames(player.GameContext.Configuration);
        var now = DateTime.UtcNow;
        // A relife is planned without a source or cap. A reset is planned as a game reset with the
        // catch-up daily cap.
        var plan = relife ? engine.PlanRelife(subject, now)
            : engine.PlanReset(subject, now, ResetSource.Game,
                CatchupCapPlugIn.GetEffectiveDailyResetCap(player.GameContext, now));
        string kind = relife ? "relife" : "reset";
        // Payment runs only for an Ok plan. A failed payment overwrites Result, so the same branch
        // below reports it.
        if (plan.Result == ResetResult.Ok)
            plan.Result = await TryPayAsync(player, plan).ConfigureAwait(false);
        if (plan.Result != ResetResult.Ok)
        {
            await Say(ResetTexts.ResultText(plan, vietnamese, names)).ConfigureAwait(false);
            await SendStateAsync(player, false, kind, plan.Result).ConfigureAwait(false);
            return false;
        }
        // Game resets never keep the build.
        Change(player, subject, plan, false, now, ResetSource.Game);
        player.Logger.LogInformation("Resets: {Player} did {Kind} (resets {Resets}, relifes {Relifes}).",
            player, kind, plan.ResetsAfter, plan.RelifesAfter);
        // The store is saved before the player is told, so the recorded reset persists even if
        // messaging fails.
        Save();
        await Say(ResetTexts.ResultText(plan, vietnamese, names, true)).ConfigureAwait(false);
        await SendStateAsync(player, false, kind, ResetResult.Ok).ConfigureAwait(false);
        var configuration = engine.Configuration;
        // With LogOut, the home position is written to the character row instead of warping. Then
        // the character is saved and logged out to character selection.
        if (configuration.LogOut)
        {
            // The position is random within the home map's safe-zone gate rectangle, cast to byte.
            // It applies only when MoveHome is set and the class has a home map with such a gate.
            if (configuration.MoveHome && character.CharacterClass?.HomeMap is { } mapForGate && await player.GameContext.GetMapAsync((ushort)mapForGate.Number, true).ConfigureAwait(false) is { SafeZoneSpawnGate: { } gate })
            {
                character.PositionX = (byte)Rand.NextInt(gate.X1, gate.X2);
                character.PositionY = (byte)Rand.NextInt(gate.Y1, gate.Y2);
                character.CurrentMap = gate.Map;
                player.Rotation = gate.Direction;
            }
            await SaveProgressAsync(player).ConfigureAwait(false);
            await _logoutAction.LogoutAsync(player, LogoutType.BackToCharacterSelection).ConfigureAwait(false);
            return true;
        }
        // Without LogOut, the player is saved, warped home when MoveHome applies, and then the
        // client's stats are refreshed.
        await SaveProgressAsync(player).ConfigureAwait(false);
        if (configuration.MoveHome && character.CharacterClass?.HomeMap is { } home && await player.GameContext.GetMapAsync((ushort)home.Number, true).ConfigureAwait(false) is { SafeZoneSpawnGate: { } spawnGate })
            await player.WarpToAsync(spawnGate).ConfigureAwait(false);
        // The three updates send the client the new base stats, level and stats after the
        // attributes changed.
        await player.InvokeViewPlugInAsync<IUpdateCharacterBaseStatsPlugIn>(p => p.UpdateCharacterBaseStatsAsync()).ConfigureAwait(false);
        await player.InvokeViewPlugInAsync<IUpdateLevelPlugIn>(p => p.UpdateLevelAsync()).ConfigureAwait(false);
        await player.InvokeViewPlugInAsync<IUpdateCharacterStatsPlugIn>(p => p.UpdateCharacterStatsAsync()).ConfigureAwait(false);
        return true;
    }

    /// <summary>
    /// Writes the engine's store when it changed. This runs after switches, resets, ticks and login
    /// notes.
    /// </summary>
    private void Save()
    {
        var store = GetEngine().Store;
        // The store's lock keeps commands, the tick and login notes from saving at the same time.
        lock (store.Lock)
            store.SaveIfChanged();
    }
}
