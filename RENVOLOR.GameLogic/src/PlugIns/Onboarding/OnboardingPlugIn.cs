/*
 * Follows each real player through a guided tutorial. Game events (kills, skill hits, item use,
 * NPC talk, entering the world, character creation) are reported to an OnboardingEngine, which
 * owns the progress and the rewards owed and persists them through an OnboardingStore. Whenever
 * the engine reports an advance, AfterAdvanceAsync refreshes the cached step kind, pays out owed
 * coins, items, zen and buffs, pushes a JSON view to the client, then checks the next step. The
 * shared _current map holds each followed player's current step kind, so event hooks can drop
 * unrelated events without asking the engine. A periodic task rechecks steps every second and
 * retries rewards still owed every thirty seconds.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.Administration;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Interfaces;
using RENVOLOR.Pathfinding;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.Onboarding;

/// <summary>
/// The onboarding guide: follows every player's path through the guided tutorial,
/// pays what it owes, and keeps the player's guide window up to date.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.OnboardingPlugIn_Name), Description = nameof(PlugInResources.OnboardingPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("A3D58E21-7C46-4B9F-8E13-5F20C6B47D98")]
public class OnboardingPlugIn : IPeriodicTaskPlugIn, IAttackableGotKilledPlugIn, IAttackableGotHitPlugIn,
    IItemConsumedPlugIn, INpcTalkStartedPlugIn, IPlayerStateChangedPlugIn, ICharacterCreatedPlugIn, ISupportCustomConfiguration<OnboardingConfiguration>, ISupportDefaultCustomConfiguration
{
    /// How often every player's step is checked.
    private static readonly TimeSpan CheckInterval = TimeSpan.FromSeconds(1);

    /// <summary>
    /// How often owed rewards are retried for every player of the ticking game context, including
    /// players missing from _current.
    /// </summary>
    private static readonly TimeSpan DeliverInterval = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Keyed by the Player object. Refresh stores a step kind or removes the entry, so a present
    /// entry always has a kind. Only players in here are rechecked each tick, and Wants reads it to
    /// filter events.
    /// </summary>
    private readonly ConcurrentDictionary<Player, OnboardingStepKind?> _current = new();

    /// <summary>
    /// Starts at construction time, so the first tick checks at once; ForceStart sets it back to
    /// now.
    /// </summary>
    private DateTime _nextCheckUtc = DateTime.UtcNow;

    /// <summary>
    /// The first payout sweep comes one DeliverInterval after construction, not on the first tick.
    /// </summary>
    private DateTime _nextDeliverUtc = DateTime.UtcNow + DeliverInterval;

    /// <summary>
    /// Pairs the engine with the configuration object it was built from. GetEngine compares by
    /// reference, so assigning a new configuration object builds a new engine and opens its store
    /// again. Editing the same object in place keeps the old engine.
    /// </summary>
    private (OnboardingConfiguration, OnboardingEngine)? _engine;

    // ---- Configuration -------------------------------------------------------------------------------

    /// <summary>The configuration of the guide.</summary>
    public OnboardingConfiguration Configuration { get; set; }

    /// <summary>The active guide plug-in — <c>null</c> when it isn't active.</summary>
    public static OnboardingPlugIn Get(IGameContext gameContext)
        => gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>()
            .OfType<OnboardingPlugIn>().FirstOrDefault();

    /// <summary>
    /// Supplies the default configuration; GetEngine also creates one when Configuration is null.
    /// </summary>
    public object CreateDefaultConfig() => new OnboardingConfiguration();

    /// <summary>The engine for the configuration now — rebuilt when the configuration is replaced.</summary>
    public OnboardingEngine GetEngine()
    {
        // A missing configuration is assigned to the property here, so later calls see the same
        // object and reuse the cached engine.
        OnboardingConfiguration configuration = Configuration ??= new OnboardingConfiguration();
        if (_engine is { } current && ReferenceEquals(current.Item1, configuration))
            return current.Item2;
        // Each new engine opens its store from the configuration's file name; Save later writes
        // through this same store.
        OnboardingEngine engine = new(configuration, OnboardingStore.Open(configuration.FileName));
        _engine = (configuration, engine);
        return engine;
    }

    // ---- The board talks to the server ---------------------------------------------------------------

    /// <summary>Pushes the board's view to one player.</summary>
    public async ValueTask SendStateAsync(Player player, bool requested, OnboardingBoardEvent boardEvent = null)
    {
        // Players without a character id or login get nothing pushed.
        if (!TryGetKeys(player, out string characterId, out string login))
            return;
        OnboardingEngine engine = GetEngine();
        // TakeKitNotice is only called for requested pushes, so background pushes after a step or
        // payout never use up the one-time notice.
        bool showNotice = requested && engine.TakeKitNotice(characterId);   // the kit notice shows once
        // Combines the engine's view of the character with live facts, the current step's target
        // and the class number. FactsOf and TargetOf may each give null.
        string json = OnboardingStateWriter.WriteState(engine, characterId, FactsOf(player), TargetOf(player, engine.CurrentStep(characterId)),
            showNotice, ClassOf(player), boardEvent);
        await player.InvokeViewPlugInAsync<IRenvolorOnboardingViewPlugIn>(p => p.ShowOnboardingAsync(json, requested)).ConfigureAwait(false);
        // Saves because taking the kit notice may have changed the engine's state.
        Save();
    }

    /// <summary>The window's "Skip the guide" — put it aside; the guide shows no more.</summary>
    public async ValueTask SkipAsync(Player player)
    {
        if (!IsCounted(player) || !TryGetKeys(player, out string characterId, out _))
            return;
        // Skip returns whether a running guide was set aside. Refresh then drops the player from
        // _current once the engine has no current step.
        bool done = GetEngine().Skip(characterId, DateTime.UtcNow);
        Refresh(player);
        if (done)
            player.Logger.LogInformation("Onboarding: {Player} skipped the guide.", player);
        await SendStateAsync(player, true, new OnboardingBoardEvent("skip", done ? "Ok" : "NotRunning")).ConfigureAwait(false);
    }

    /// <summary>The window's "Skip this step" — pass the current step when it says it may be.</summary>
    public async ValueTask SkipStepAsync(Player player)
    {
        if (!IsCounted(player) || !TryGetKeys(player, out string characterId, out _))
            return;
        // The current step is read before SkipStep so the reply can name the step that was asked
        // about, even after the engine has moved on.
        OnboardingStep current = GetEngine().CurrentStep(characterId);
        OnboardingAdvance advance = GetEngine().SkipStep(characterId, DateTime.UtcNow);
        // The reply's result comes from the step's Optional flag. Whether the step is actually
        // passed is decided by the engine in SkipStep.
        bool ok = current is { Optional: true };
        await SendStateAsync(player, true, new OnboardingBoardEvent("skipStep", ok ? "Ok" : "NotOptional", current is null ? null : [current.Id])).ConfigureAwait(false);
        // A finished guide goes through AfterAdvanceAsync, which sends the final board. Otherwise
        // the cache is refreshed and the new step checked at once, since its needs may already be
        // met.
        if (advance.Finished)
            await AfterAdvanceAsync(player, advance).ConfigureAwait(false);
        else
        {
            Refresh(player);
            await CheckAsync(player).ConfigureAwait(false);
        }
    }

    /// <summary>The window's "Take" — pays what the player is owed; says so when the bag has no room for it.</summary>
    public async ValueTask ClaimAsync(Player player)
    {
        (int given, int kept) = await DeliverAsync(player).ConfigureAwait(false);
        // Kept wins over given. For example, two rewards owed, one paid and one waiting for room,
        // gives (1, 1) and the reply "BagFull".
        string reason = kept > 0 ? "BagFull" : given > 0 ? "Ok" : "Nothing";
        await SendStateAsync(player, true, new OnboardingBoardEvent("claim", reason, Count: given)).ConfigureAwait(false);
    }

    /// <summary>The missions window was opened.</summary>
    public ValueTask MissionsOpenedAsync(Player player) => ReportAsync(player, OnboardingStepKind.OpenMissions, 1, null);

    // ---- The guide notices ---------------------------------------------------------------------------

    /// <summary>A character has just been created — note who to follow and give its first reward.</summary>
    public void CharacterCreated(Account account, Character createdCharacter, IContext persistenceContext,
        GameConfiguration gameConfiguration, ILogger logger)
    {
        // Bot accounts and characters without an id aren't followed.
        if (account.IsBot || createdCharacter.Id == Guid.Empty)
            return;
        try
        {
            // The engine returns the level-up points to grant at creation, which are added
            // straight onto the new character.
            int points = GetEngine().CharacterCreated(createdCharacter.Id.ToString(), account.LoginName,
                createdCharacter.Name, DateTime.UtcNow);
            if (points > 0)
                createdCharacter.LevelUpPoints += points;
            Save();
        }
        catch (Exception exception)
        {
            // The failure is logged, not rethrown, so character creation goes on without the
            // guide's note.
            logger.LogWarning(exception, "Onboarding: the new character {Name} wasn't noted.", createdCharacter.Name);
        }
    }

    /// <summary>A player changed state — start the guide when its character enters the world.</summary>
    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only the step from character selection into the world starts the guide; other ways of
        // entering the world are ignored.
        if (currentState == PlayerState.EnteredWorld && previousState == PlayerState.CharacterSelection)
        {
            if (!IsCounted(player) || !TryGetKeys(player, out string characterId, out string login))
                return ValueTask.CompletedTask;
            OnboardingEngine engine = GetEngine();
            // Hands the engine the character's id, login, name, creation date and current level.
            engine.See(characterId, login, player.SelectedCharacter.Name, player.SelectedCharacter.CreateDate, player.Level, DateTime.UtcNow);
            // Characters created before the guide existed get the kit now; the window offers it.
            if (engine.TakeStarterKit(characterId, login, ClassOf(player), DateTime.UtcNow) is not null)
                player.Logger.LogInformation("Onboarding: {Player} gets the starter kit.", player);
            // Puts the player into _current so ticks and event hooks follow it from now on.
            Refresh(player);
            Save();

            // Payout and the first check run in the background so the state change returns at
            // once. Nothing awaits the task, so failures are caught and logged inside it.
            _ = Task.Run(async () =>
            {
                try
                {
                    (int paidOut, int kept) = await DeliverAsync(player).ConfigureAwait(false);
                    // Anything paid out now reaches the board too.
                    if (paidOut > 0 || kept > 0)
                        await SendStateAsync(player, false, new OnboardingBoardEvent("reward", kept > 0 ? "BagFull" : "Ok", Count: paidOut)).ConfigureAwait(false);
                    // Checked after the payout, so the step is compared against the facts as they
                    // stand after login.
                    await CheckAsync(player).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    player.Logger.LogWarning(exception, "Onboarding: the login of {Player} wasn't handled.", player);
                }
            });
        }

        // Leaving the world drops the cache entry; the next entry into the world from character
        // selection adds it back through Refresh.
        if (currentState == PlayerState.CharacterSelection || currentState == PlayerState.Disconnected || currentState == PlayerState.LoginScreen)
            _current.TryRemove(player, out _);
        return ValueTask.CompletedTask;
    }

    /// <summary>Checks what the new level or the new place does for everyone who's logged in.</summary>
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        DateTime now = DateTime.UtcNow;
        // Ticks may come more often than CheckInterval. For example, a check at 10.0 s sets the
        // next to 11.0 s, so ticks at 10.3 s and 10.7 s return here.
        if (now < _nextCheckUtc)
            return;
        _nextCheckUtc = now + CheckInterval;
        // The next sweep time is moved before any work, so a failed tick isn't retried until the
        // interval has passed again.
        bool deliver = now >= _nextDeliverUtc;
        if (deliver)
            _nextDeliverUtc = now + DeliverInterval;
        try
        {
            // Only players of this game context; the keys are copied with ToList because the loop
            // removes entries.
            foreach (Player player in _current.Keys.Where(p => p.GameContext == gameContext).ToList())
            {
                // Players who are no longer counted or who have disconnected leave the cache here
                // instead of being checked.
                if (!IsCounted(player) || player.PlayerState.CurrentState == PlayerState.Disconnected)
                {
                    _current.TryRemove(player, out _);
                    continue;
                }
                await CheckAsync(player).ConfigureAwait(false);
            }

            if (deliver)
            {
                OnboardingEngine engine = GetEngine();
                // The sweep covers every player of the context, not only _current, so rewards
                // still reach a player missing from the cache.
                foreach (Player player in await gameContext.GetPlayersAsync().ConfigureAwait(false))
                {
                    // Rewards still owed are paid out now.
                    if (!IsCounted(player) || !TryGetKeys(player, out string characterId, out _) || engine.Owed(characterId).Count == 0)
                        continue;
                    (int paidOut, _) = await DeliverAsync(player).ConfigureAwait(false);
                    // Only real payouts reach the board; a sweep where everything still waits for
                    // room sends nothing.
                    if (paidOut > 0)
                        await SendStateAsync(player, false, new OnboardingBoardEvent("reward", "Ok", Count: paidOut)).ConfigureAwait(false);
                }
            }

            // One save per tick, after the checks and the payouts.
            Save();
        }
        catch (Exception exception)
        {
            // Any throw ends the rest of the tick; the timers were already moved forward, so the
            // next attempt waits for its interval.
            gameContext.LoggerFactory.CreateLogger<OnboardingPlugIn>().LogError(exception, "Onboarding: the tick failed.");
        }
    }

    /// <summary>Checks everyone on the next tick instead of after <see cref="CheckInterval"/>.</summary>
    public void ForceStart() => _nextCheckUtc = DateTime.UtcNow;

    // ---- The happenings ------------------------------------------------------------------------------

    public ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker killer)
    {
        // A killed summon doesn't count. A kill by a summon is credited to its summoner, and a
        // kill by a surrogate to its owner.
        if (killed is not Monster monster || monster.SummonedBy != null)
            return ValueTask.CompletedTask;
        Player player = killer as Player ?? (killer as IPlayerSurrogate)?.Owner ?? (killer as Monster)?.SummonedBy;
        if (player is null || !Wants(player, OnboardingStepKind.KillMonsters))
            return ValueTask.CompletedTask;
        short number = monster.Definition.Number;
        short map = monster.CurrentMap?.Definition.Number ?? -1;
        // MonsterNumber <= 0 accepts any monster and MapNumber < 0 any map. For example, a step
        // with monster 0 and map 3 counts every kill on map 3. A monster with no map reports -1,
        // which only matches steps without a map.
        return ReportAsync(player, OnboardingStepKind.KillMonsters, 1,
            s => (s.MonsterNumber <= 0 || s.MonsterNumber == number) && (s.MapNumber < 0 || s.MapNumber == map));
    }

    /// <summary>
    /// The hook is synchronous, so the report runs through Fire in the background. Hits without a
    /// skill are ignored.
    /// </summary>
    public void AttackableGotHit(IAttackable attackable, IAttacker attacker, HitInfo hitInfo)
    {
        if (attacker is not Player player || hitInfo.SkillEntry?.Skill is not { } skill || !Wants(player, OnboardingStepKind.UseSkill))
            return;
        short number = skill.Number;
        // SkillNumber <= 0 accepts any skill.
        Fire(player, () => ReportAsync(player, OnboardingStepKind.UseSkill, 1, s => s.SkillNumber <= 0 || s.SkillNumber == number));
    }

    public void ItemConsumed(Player player, Item item, Item targetItem)
    {
        ItemDefinition definition = item.Definition;
        if (definition is null || !Wants(player, OnboardingStepKind.UseItem))
            return;
        // Only negative values are wildcards here, because group 0 and number 0 are real values.
        // For example, group 14 with number -1 accepts any item of group 14.
        short group = definition.Group, number = definition.Number;
        Fire(player, () => ReportAsync(player, OnboardingStepKind.UseItem, 1,
            s => (s.ItemGroup < 0 || s.ItemGroup == group) && (s.ItemNumber < 0 || s.ItemNumber == number)));
    }

    public ValueTask NpcTalkStartedAsync(Player player, NonPlayerCharacter npc)
    {
        if (!Wants(player, OnboardingStepKind.TalkToNpc))
            return ValueTask.CompletedTask;
        short number = npc.Definition.Number;
        // NpcNumber <= 0 accepts any NPC.
        return ReportAsync(player, OnboardingStepKind.TalkToNpc, 1, s => s.NpcNumber <= 0 || s.NpcNumber == number);
    }

    // ---- Helpers -------------------------------------------------------------------------------------

    /// <summary>
    /// The guide follows the people who play: a bot copy, the template copy and someone still between
    /// characters are left out — a notice means nothing to them and a step would only ever wait.
    /// </summary>
    private static bool IsCounted(Player player)
        => player is not OfflinePlayer && player.Account is { IsBot: false } && !player.IsTemplatePlayer
           && player.SelectedCharacter != null;

    /// <summary>
    /// Both keys must be non-empty. An empty Guid is rejected separately because its ToString is
    /// still a non-empty string.
    /// </summary>
    private static bool TryGetKeys(Player player, out string characterId, out string login)
    {
        characterId = player.SelectedCharacter?.Id.ToString() ?? string.Empty;
        login = player.Account?.LoginName ?? string.Empty;
        return characterId.Length > 0 && login.Length > 0 && player.SelectedCharacter.Id != Guid.Empty;
    }

    /// <summary>The character's class number, <c>-1</c> while it has none chosen.</summary>
    private static int ClassOf(Player player) => player.SelectedCharacter?.CharacterClass?.Number ?? -1;

    /// <summary>
    /// Gathers the live facts the engine checks steps against. The stat total is the sum of the
    /// five base stats, cut to an int. Gives null without a character or attributes, and callers
    /// then skip the check.
    /// </summary>
    private static OnboardingFacts FactsOf(Player player)
    {
        Character character = player.SelectedCharacter;
        ItemAwareAttributeSystem attributes = player.Attributes;
        if (character is null || attributes is null)
            return null;
        int stats = (int)(attributes[Stats.BaseStrength] + attributes[Stats.BaseAgility] + attributes[Stats.BaseVitality]
                          + attributes[Stats.BaseEnergy] + attributes[Stats.BaseLeadership]);
        return new OnboardingFacts(
            player.Level, player.CurrentMap?.Definition.Number ?? -1, player.Position.X, player.Position.Y,
            player.Party is not null, stats, character.LearnedSkills.Count, player.IsCashShopOpen, character.LevelUpPoints);
    }

    /// <summary>Puts the stored goods into the bag, through the bag's own way of adding — or hands everything back.</summary>
    private static async ValueTask<bool> GiveGoodsAsync(Player player, OnboardingOwedReward reward)
    {
        // Without an inventory the goods can't be given, so DeliverAsync keeps the reward owed.
        IInventoryStorage inventory = player.Inventory;
        if (inventory is null)
            return false;
        // Each item placed so far in this call, so TakeBackAsync can undo a partial payout.
        List<Item> added = [];
        // The money is noted once it is in, so that a throw after it takes it back too.
        int zenAdded = 0;
        try
        {
            // Entries whose count is zero or less are skipped.
            foreach (StarterKitItem entry in reward.Items.Where(i => i.Count > 0))
            {
                ItemDefinition definition = player.GameContext.Configuration.Items
                    .FirstOrDefault(d => d.Group == entry.Group && d.Number == entry.Number);
                if (definition is null)
                {
                    player.Logger.LogWarning("Onboarding: the reward item {Group} {Number} doesn't exist; it's left out.", entry.Group, entry.Number);
                    continue;
                }
                // The level is capped at the item's maximum. For example, level 15 on an item with
                // a maximum of 11 becomes 11.
                ItemSpecification specification = new((byte)entry.Group, entry.Number,
                    Math.Min(entry.Level, definition.MaximumItemLevel), entry.Skill, entry.Luck, entry.OptionLevel,
                    entry.ExcellentOptions, 0, 1);
                // The fallback keeps only the level, and the skill when the item defines one; luck
                // and all options are dropped.
                if (!GameMasterItemFactory.IsValid(definition, specification))
                {
                    // Options that don't fit the item are dropped; the item comes without them.
                    player.Logger.LogWarning("Onboarding: the options of the item {Group} {Number} don't fit it; it's given without them.", entry.Group, entry.Number);
                    specification = new((byte)entry.Group, entry.Number, Math.Min(entry.Level, definition.MaximumItemLevel),
                        entry.Skill && definition.Skill is not null, false, 0, 0, 0, 1);
                }
                // At most 50 copies per entry, each placed in its own slot.
                for (int i = 0; i < Math.Min(entry.Count, 50); i++)
                {
                    TemporaryItem temporaryItem = GameMasterItemFactory.CreateItem(definition, specification);

                    // For stackable items the durability is the stack size: 0 means the
                    // definition's durability, clamped to 1 to max(1, definition durability). For
                    // example, 10 on a definition of 3 gives 3. For other items, 0 means the full
                    // durability of one piece.
                    if (temporaryItem.IsStackable())
                        temporaryItem.Durability = Math.Clamp(entry.Durability == 0 ? definition.Durability : entry.Durability,
                            1, Math.Max(1, (int)definition.Durability));
                    else
                    {
                        byte maximum = temporaryItem.GetMaximumDurabilityOfOnePiece();
                        temporaryItem.Durability = entry.Durability == 0 ? maximum : Math.Min(entry.Durability, maximum);
                    }
                    // With no room left, everything placed in this call is taken back and false is
                    // returned, so the reward stays owed as a whole and never half-paid.
                    byte? slot = inventory.CheckInvSpace(temporaryItem);
                    if (slot is null)
                    {
                        await TakeBackAsync().ConfigureAwait(false);
                        return false;
                    }
                    Item persistent = temporaryItem.MakePersistent(player.PersistenceContext);
                    // A failed add leaves this copy in the context; it is detached before everything is taken back.
                    if (!await inventory.AddItemAsync(slot.Value, persistent).ConfigureAwait(false))
                    {
                        player.PersistenceContext.Detach(persistent);
                        await TakeBackAsync().ConfigureAwait(false);
                        return false;
                    }
                    added.Add(persistent);
                }
            }
            // Money comes after the items; if it can't be added, the items are taken back too.
            if (reward.Zen > 0 && !player.TryAddMoney(reward.Zen))
            {
                await TakeBackAsync().ConfigureAwait(false);
                return false;
            }
            // Set only after the money went in, so the catch below removes only money actually
            // added, and 0 before that.
            zenAdded = reward.Zen;
            // The placed items are shown to the player…
            foreach (RENVOLOR.DataModel.Entities.Item item in added)
                await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);
            // …and so is the money.
            if (reward.Zen > 0)
                await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
            // The buff comes last, so a throw in it also takes back the items and the money.
            if (reward.BuffMinutes > 0)
                await ApplyBuffAsync(player, reward).ConfigureAwait(false);
            return true;
        }
        catch
        {
            // A throw after some goods were placed hands them back as well, so the reward that
            // waits isn't paid twice.
            await TakeBackAsync().ConfigureAwait(false);
            // Removes zenAdded, which is 0 when the throw came before the money was added.
            player.TryRemoveMoney(zenAdded);
            throw;
        }

        // Removes each placed item from the bag and deletes it from the persistence context.
        async ValueTask TakeBackAsync()
        {
            foreach (Item back in added)
            {
                await inventory.RemoveItemAsync(back).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(back).ConfigureAwait(false);
            }
        }
    }

    /// <summary>Makes the player's own effect list carry the buff its hand-off item starts.</summary>
    private static async ValueTask ApplyBuffAsync(Player player, OnboardingOwedReward reward)
    {
        // The effect is the consume effect of the item named by the reward's buff group and
        // number.
        MagicEffectDefinition effectDefinition = player.GameContext.Configuration.Items
            .FirstOrDefault(d => d.Group == reward.BuffItemGroup && d.Number == reward.BuffItemNumber)?.ConsumeEffect;
        if (effectDefinition is null || player.Attributes is not { } attributes)
        {
            player.Logger.LogWarning("Onboarding: the item {Group} {Number} has no effect; the buff is left out.",
                reward.BuffItemGroup, reward.BuffItemNumber);
            return;
        }
        // Only power-ups that have both a boost and a target attribute become elements, built
        // against the player's attributes.
        MagicEffect.ElementWithTarget[] boosts = effectDefinition.PowerUpDefinitions
            .Where(def => def.Boost is not null && def.TargetAttribute is not null)
            .Select(def => new MagicEffect.ElementWithTarget(attributes.CreateElement(def), def.TargetAttribute))
            .ToArray();
        // With no usable boosts nothing is added, and no warning is logged.
        if (boosts.Length == 0)
            return;
        // A recasting of the same effect replaces the running one.
        MagicEffect running = player.MagicEffectList.TryGetActiveEffectOfSubType(effectDefinition.SubType);
        // The running effect of the same subtype is ended first, so the buff restarts at
        // BuffMinutes instead of stacking beside it.
        if (running is not null)
            await running.DisposeAsync().ConfigureAwait(false);
        await player.MagicEffectList.AddEffectAsync(
            new MagicEffect(TimeSpan.FromMinutes(reward.BuffMinutes), effectDefinition, boosts)).ConfigureAwait(false);
    }

    /// <summary>
    /// False for players not in the cache, so events from players the guide isn't following are
    /// dropped here.
    /// </summary>
    private bool Wants(Player player, OnboardingStepKind kind)
        => _current.TryGetValue(player, out OnboardingStepKind? wants) && wants == kind;

    /// <summary>
    /// Fire-and-forget for synchronous hooks; a failure is logged against the player and the step
    /// simply isn't counted.
    /// </summary>
    private void Fire(Player player, Func<ValueTask> action) => _ = Task.Run(async () =>
    {
        try { await action().ConfigureAwait(false); }
        catch (Exception exception) { player.Logger.LogWarning(exception, "Onboarding: a step of {Player} wasn't counted.", player); }
    });

    /// <summary>
    /// Keeps the cache equal to the engine's current step kind. The entry is removed when the keys
    /// are missing or there is no current step, for example after finishing or skipping.
    /// </summary>
    private void Refresh(Player player)
    {
        if (!TryGetKeys(player, out string characterId, out _)
            || GetEngine().CurrentStep(characterId) is not { } step)
            _current.TryRemove(player, out _);
        else
            _current[player] = step.Kind;
    }

    /// <summary>
    /// Reports an event amount to the engine. A progress snapshot is taken first, so a bare count
    /// change can still reach the board.
    /// </summary>
    private async ValueTask ReportAsync(Player player, OnboardingStepKind kind, int amount, Func<OnboardingStep, bool> matches)
    {
        if (!IsCounted(player) || !TryGetKeys(player, out string characterId, out _))
            return;
        OnboardingEngine engine = GetEngine();
        (OnboardingStep Step, int Done, int)? before = engine.Progress(characterId);
        OnboardingAdvance advance = engine.Report(characterId, kind, amount, matches, DateTime.UtcNow);
        // AfterAdvanceAsync sends the board itself, so the count comparison below is skipped.
        if (advance.Any)
        {
            await AfterAdvanceAsync(player, advance).ConfigureAwait(false);
            return;
        }
        // A changed count on the same step reaches the board too.
        if (engine.Progress(characterId) is { } after && before is { } was
            && after.Item1.Id == was.Step.Id && after.Item2 != was.Done)
            await SendStateAsync(player, false).ConfigureAwait(false);
    }

    /// <summary>What the player's current step needs is checked — the level, the class, the stats, the position.</summary>
    private async ValueTask CheckAsync(Player player)
    {
        // Without facts, for example with no attributes yet, the step isn't checked.
        if (!TryGetKeys(player, out string characterId, out _) || FactsOf(player) is not { } facts)
            return;
        // Compares the current step's needs with the facts; the engine decides how many steps this
        // passes.
        OnboardingAdvance advance = GetEngine().Check(characterId, facts, DateTime.UtcNow);
        if (advance.Any)
            await AfterAdvanceAsync(player, advance).ConfigureAwait(false);
    }

    /// <summary>Logs what happened, pays out what's owed, updates the board and checks the next step.</summary>
    private async ValueTask AfterAdvanceAsync(Player player, OnboardingAdvance advance)
    {
        // The cache is refreshed first, so hooks already filter by the new step's kind while the
        // awaits below run.
        Refresh(player);
        if (advance.Completed.Count > 0)
            player.Logger.LogInformation("Onboarding: {Player} did {Steps}.", player, string.Join(", ", advance.Completed.Select(s => s.Id)));
        (int paidOut, int kept) = await DeliverAsync(player).ConfigureAwait(false);
        // The completed ids go to the board event; the event is "final" when the guide finished,
        // otherwise "step".
        List<string> completed = advance.Completed.Select(s => s.Id).ToList();
        await SendStateAsync(player, false,
            new OnboardingBoardEvent(advance.Finished ? "final" : "step", kept > 0 ? "BagFull" : "Ok",
                Ids: completed, Count: paidOut)).ConfigureAwait(false);
        // CheckAsync may call back into this method. The chain goes on while steps are already met
        // and stops at the first unmet step or at the end.
        if (!advance.Finished)
            await CheckAsync(player).ConfigureAwait(false);   // a later step may already be satisfied
    }

    /// <summary>Pays out the player's rewards — and keeps what has no room in the bag yet.</summary>
    private async ValueTask<(int Given, int Kept)> DeliverAsync(Player player)
    {
        // Returns the number of rewards given and kept, not the number of items.
        if (!IsCounted(player) || !TryGetKeys(player, out string characterId, out string login))
            return (0, 0);
        OnboardingEngine engine = GetEngine();
        // TakeOwed hands over the owed rewards. Every one not given, including those that failed,
        // goes back through ReturnOwed.
        List<OnboardingOwedReward> owed = engine.TakeOwed(characterId);
        List<OnboardingOwedReward> keep = [];
        int given = 0;
        foreach (OnboardingOwedReward reward in owed)
        {
            try
            {
                // Coins are granted before the goods. The flag is set on the reward object that
                // returns in keep, so a later retry skips them.
                if (!reward.CoinsGiven && reward.Coins > 0)
                {
                    await MissionCoinGranter.GrantRewardAsync(player.GameContext,
                        new CoinGrant(reward.Login, reward.CoinType, reward.Coins, reward.Reason, reward.Reference), "RENVOLOR onboarding").ConfigureAwait(false);
                    reward.CoinsGiven = true;   // a later attempt — the bag was full — doesn't grant them a second time
                }
                // A reward counts as given when it has no goods or all its goods were placed.
                if (!reward.HasGoods || await GiveGoodsAsync(player, reward).ConfigureAwait(false))
                {
                    given++;
                    player.Logger.LogInformation("Onboarding: {Player} got the reward {Reference}.", player, reward.Reference);
                }
                else
                    keep.Add(reward);
            }
            catch (Exception exception)
            {
                player.Logger.LogWarning(exception, "Onboarding: the reward {Reference} of {Player} wasn't given; it waits.", reward.Reference, player);
                keep.Add(reward);
            }
        }
        // Returns the waiting rewards before saving, so the stored file keeps them owed.
        engine.ReturnOwed(characterId, keep);
        Save();
        return (given, keep.Count);
    }

    /// <summary>The place, or the one NPC, the step points at.</summary>
    private OnboardingTarget TargetOf(Player player, OnboardingStep step)
    {
        // No step, no target.
        if (step is null)
            return null;
        ICollection<GameMapDefinition> maps = player.GameContext.Configuration.Maps;
        GameMapDefinition here = player.CurrentMap?.Definition;
        // Gives the map's neutral-language name, or null when no map has that number.
        string MapName(int number) => maps.FirstOrDefault(m => m.Number == number)?.Name.ValueInNeutralLanguage;
        switch (step.Kind)
        {
            case OnboardingStepKind.WalkTo:
                // A WalkTo step points at its exact spot; an EnterMap step uses -1, -1 for no
                // spot.
                return new OnboardingTarget(step.MapNumber, step.X, step.Y, MapName(step.MapNumber));
            case OnboardingStepKind.EnterMap:
                return new OnboardingTarget(step.MapNumber, -1, -1, MapName(step.MapNumber));
            case OnboardingStepKind.TalkToNpc:
                // The nearest spawn of the step's NPC — or of a merchant on the current map, when the step didn't name the NPC.
                List<MonsterSpawnArea> spawns = (step.NpcNumber > 0
                    ? maps.SelectMany(m => m.MonsterSpawns).Where(s => s.MonsterDefinition?.Number == step.NpcNumber)
                    : (here?.MonsterSpawns ?? new List<MonsterSpawnArea>()).Where(s => s.MonsterDefinition?.MerchantStore?.Items?.Count > 0))
                    .Where(s => s.GameMap != null).ToList();
                Point position = player.Position;
                // Spawns on the current map come first, then the shortest Chebyshev distance from
                // the area's centre. For example, a player at (130, 130) and an area 120–124 by
                // 140–144 with centre (122, 142) gives max(8, 12) = 12. Areas on other maps are
                // measured against the same coordinates.
                MonsterSpawnArea spawn = spawns.OrderBy(s => s.GameMap == here ? 0 : 1)
                    .ThenBy(s => Math.Max(Math.Abs((s.X1 + s.X2) / 2 - position.X), Math.Abs((s.Y1 + s.Y2) / 2 - position.Y))).FirstOrDefault();
                // The target is the area's centre on its map, named after the NPC's designation;
                // there is no target when no spawn was found.
                return spawn is null ? null
                    : new OnboardingTarget(spawn.GameMap.Number, (spawn.X1 + spawn.X2) / 2, (spawn.Y1 + spawn.Y2) / 2,
                        spawn.MonsterDefinition?.Designation.ValueInNeutralLanguage);
            default:
                return null;
        }
    }

    /// <summary>Writes the onboarding file when it changed.</summary>
    private void Save()
    {
        // SaveIfChanged runs under the store's own lock, so callers on different threads don't
        // write the file together.
        OnboardingStore store = GetEngine().Store;
        lock (store.Lock)
            store.SaveIfChanged();
    }
}
