/*
 * Counts mission progress from game events (monster kills, mini-game ends, successful crafts,
 * picked-up zen, level-ups and a per-minute playing-time tick) and turns finished missions, the
 * streak bonus, the monthly calendar, level milestones and invitations into rewards. Every event
 * hook first checks IsCounted and TryGetKeys, then feeds progress into the MissionEngine from
 * GetEngine and resends the board JSON when missions finish. The engine is cached per
 * configuration object, while the MissionStore is static and shared by all instances, replaced
 * only when the resolved file path changes. Claims reserve first, give the reward, undo the
 * reservation on failure, then call Save. Coin grants pass through ReserveOrOwe, and owed grants
 * are paid on the minute tick or when entering the world.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.PlugIns.Guilds;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.GameLogic.Views.NPC;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Missions of the player: kills, game events, crafting, picked-up zen, playing time, leveling up…
/// Also the streak bonus, the monthly calendar and the invitations between accounts.
/// </summary>
[PlugIn]
[Display(Name = "MissionsPlugIn_Name", Description = "MissionsPlugIn_Description", ResourceType = typeof(PlugInResources))]
[Guid("6B1F2E84-3C5D-4A97-8E20-F4D7A1B9C356")]
public class MissionsPlugIn
    : IPeriodicTaskPlugIn,
      IAttackableGotKilledPlugIn,
      ICharacterLevelUpPlugIn,
      IMiniGameEndedPlugIn,
      IItemCraftedPlugIn,
      IMoneyPickedUpPlugIn,
      IPlayerStateChangedPlugIn,
      ISupportCustomConfiguration<MissionsConfiguration>,
      ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// ExecuteTaskAsync can be called more often than this; it returns early until _nextTickUtc is
    /// reached, so progress is counted at most once per interval.
    /// </summary>
    private static readonly TimeSpan TickInterval = TimeSpan.FromMinutes(1);
    /// <summary>
    /// Guards the static _store, which every instance of the plug-in reads and replaces.
    /// </summary>
    private static readonly object StoreLock = new();
    private static MissionStore? _store;

    /// <summary>
    /// Time of the last counted tick per player, used to measure elapsed seconds. It is seeded when
    /// a character enters the world, and entries of players no longer in the game are dropped on
    /// each tick.
    /// </summary>
    private readonly ConcurrentDictionary<Player, DateTime> _lastTick = new();
    /// <summary>
    /// The configuration is kept with the engine so GetEngine can tell, by reference, whether the
    /// configuration object was replaced.
    /// </summary>
    private (MissionsConfiguration Config, MissionEngine Engine)? _engine;
    /// <summary>
    /// The first tick counts one interval after the plug-in is created, unless ForceStart moves it
    /// earlier.
    /// </summary>
    private DateTime _nextTickUtc = DateTime.UtcNow + TickInterval;

    /// <inheritdoc/>
    public MissionsConfiguration Configuration { get; set; } = null!;

    /// <summary>
    ///     The active missions plug-in of the game context, or <c>null</c> when it isn't active.
    /// </summary>
    public static MissionsPlugIn? Get(IGameContext gameContext) =>
        gameContext.PlugInManager
            .GetActivePlugInsOf<IPlayerStateChangedPlugIn>()
            .OfType<MissionsPlugIn>()
            .FirstOrDefault();

    /// <inheritdoc/>
    public object CreateDefaultConfig() => new MissionsConfiguration();

    /// <summary>
    ///     The engine of this setup, together with its storing — created the first time it's needed.
    ///     The storing of each file is made once and shared.
    /// </summary>
    public MissionEngine GetEngine()
    {
        // A null configuration is replaced by a default one and stored, so Configuration is
        // non-null after the first call.
        var config = Configuration ??= new MissionsConfiguration();
        // Only the same configuration instance reuses the engine; assigning a new configuration
        // object builds a new engine, even with equal values.
        if (this._engine is { } cached && ReferenceEquals(cached.Config, config))
            return cached.Engine;

        // A blank file name gives a null path. Otherwise the trimmed name is resolved against the
        // application base directory, so a relative name always points to the same file whatever
        // the working directory is.
        var path = string.IsNullOrWhiteSpace(config.FileName) ? null : Path.GetFullPath(config.FileName.Trim(), AppContext.BaseDirectory);
        MissionStore store;
        lock (StoreLock)
        {
            // Two null paths are equal, so the existing store is kept. The comparison is ordinal,
            // so paths that differ only in case give separate stores.
            if (_store is null || !string.Equals(_store.FilePath, path, StringComparison.Ordinal))
                _store = new MissionStore(path);
            store = _store;
        }

        // The engine is built outside the lock and always wraps the shared store chosen above.
        var engine = new MissionEngine(config, store);
        this._engine = (config, engine);
        return engine;
    }

    /// <summary>
    ///     Sends the mission board to the player, optionally with <paramref name="boardEvent"/>.
    ///     <c>requested</c> tells whether the player asked for the board.
    /// </summary>
    public async ValueTask SendBoardAsync(Player player, bool requested, MissionBoardEvent? boardEvent = null)
    {
        // Without a persisted character and an account there is nothing to show, so no board is
        // sent.
        if (!TryGetKeys(player, out var characterId, out var login))
            return;

        var engine = GetEngine();
        // The board is built for both the character (missions) and the account (calendar, invites)
        // at the current UTC time.
        var json = MissionBoardWriter.WriteBoard(engine, characterId, login, DateTime.UtcNow, boardEvent);
        await player.InvokeViewPlugInAsync<IRenvolorMissionsViewPlugIn>(p => p.ShowMissionsAsync(json, requested)).ConfigureAwait(false);
    }

    /// <summary>
    ///     Claims the reward of a finished mission. When the reward can't be given the claim is
    ///     undone, so it can be claimed again later.
    /// </summary>
    public async ValueTask<MissionClaimResult> ClaimMissionAsync(Player player, string missionId)
    {
        // Unknown is returned without sending a board.
        if (!TryGetKeys(player, out var characterId, out var login))
            return MissionClaimResult.Unknown;

        var engine = GetEngine();
        var now = DateTime.UtcNow;
        // CheckClaim validates the claim and gives the mission. MarkClaimed then records the claim
        // before any reward is given, so a second claim made meanwhile can't pass, and it returns
        // the reference used for the coin grant.
        var result = engine.CheckClaim(characterId, missionId, now, out var mission);
        if (result == MissionClaimResult.Ok && engine.MarkClaimed(characterId, missionId, now, out var reference))
        {
            // mission is set whenever CheckClaim returned Ok. The reason text carries the English
            // title and the period of the mission.
            result = await GiveRewardAsync(player, login, mission!.Reward, reference, $"Mission \"{mission.TitleEn}\" ({mission.Period})").ConfigureAwait(false);
            // A failed reward unmarks the claim so it can be claimed again. Guild experience is
            // added only when the reward succeeded.
            if (result != MissionClaimResult.Ok)
                engine.Unclaim(characterId, missionId, now);
            else if (GuildsPlugIn.Get(player.GameContext) is { } guilds)
                await guilds.AddForPlayerAsync(player, GuildXpSource.Mission).ConfigureAwait(false);
            // Saved in both outcomes, since the store changed either way.
            Save();
        }

        // The board is resent even when CheckClaim refused the claim. Coins are reported only on
        // Ok.
        await SendBoardAsync(player, true, new MissionBoardEvent("claim", result.ToString(), [missionId], result == MissionClaimResult.Ok ? mission!.Reward.Coins : 0)).ConfigureAwait(false);
        return result;
    }

    /// <summary>
    ///     Claims the streak bonus. When it can't be given it's returned, so it can be claimed later.
    /// </summary>
    public async ValueTask<MissionClaimResult> ClaimStreakAsync(Player player)
    {
        if (!TryGetKeys(player, out var characterId, out var login))
            return MissionClaimResult.Unknown;

        var engine = GetEngine();
        // NotFinished is the result when there is no streak bonus to take.
        var result = MissionClaimResult.NotFinished;
        if (engine.TakeStreakBonus(characterId, out var reference))
        {
            result = await GiveRewardAsync(player, login, engine.Configuration.StreakBonus, reference, "Daily streak bonus").ConfigureAwait(false);
            // The bonus is returned with the same reference it was taken with.
            if (result != MissionClaimResult.Ok)
                engine.ReturnStreakBonus(characterId, reference);
            Save();
        }

        await SendBoardAsync(player, true, new MissionBoardEvent("streak", result.ToString(), null, result == MissionClaimResult.Ok ? engine.Configuration.StreakBonus.Coins : 0)).ConfigureAwait(false);
        return result;
    }

    /// <summary>
    ///     Claims this month's calendar reward. When the cap is reached the grant is owed and given
    ///     later.
    /// </summary>
    public async ValueTask<MissionClaimResult> ClaimCalendarAsync(Player player)
    {
        // The calendar belongs to the account login, not to the character.
        if (!TryGetKeys(player, out var _, out var login))
            return MissionClaimResult.Unknown;

        var engine = GetEngine();
        var now = DateTime.UtcNow;
        var result = engine.ClaimCalendar(login, now, out var grant);
        var given = 0;
        var waits = false;
        // Grants with zero amount, or a refused claim, skip the cap and the granter.
        if (result == MissionClaimResult.Ok && grant is { Amount: > 0 })
        {
            // When the grant doesn't fit under the cap it is owed instead. The board then reports
            // "capped", and the owed grant is paid later by TakeOwed on the tick or when the
            // player enters the world.
            if (engine.ReserveOrOwe(grant, now))
            {
                // given is reported only when the granter confirms the grant.
                if (await MissionCoinGranter.GrantRewardAsync(player.GameContext, grant).ConfigureAwait(false))
                    given = grant.Amount;
            }
            else
            {
                waits = true;
            }
        }
        // Saved even when the claim was refused, which leaves the store unchanged, since
        // SaveIfChanged writes only changes.
        Save();

        await SendBoardAsync(player, true, new MissionBoardEvent("calendar", result.ToString(), null, given, waits ? "capped" : null)).ConfigureAwait(false);
        return result;
    }

    /// <summary>
    ///     Registers who invited the player's account — by invite code or by the name of a character
    ///     of the inviter.
    /// </summary>
    public async ValueTask<InviteResult> EnterInviteAsync(Player player, string codeOrName)
    {
        // NotFound is returned without a board when the player has no keys or no account.
        if (!TryGetKeys(player, out _, out var login) || player.Account is null)
            return InviteResult.NotFound;

        var engine = GetEngine();
        codeOrName = codeOrName.Trim();
        string? inviter = null;
        if (codeOrName.Length > 0)
        {
            // Store lookups run under the store's lock, like every other store access here.
            lock (engine.Store.Lock)
                inviter = engine.Store.FindByInviteCode(codeOrName);
            // The character-name lookup runs only when no invite code matched and the input is at
            // most 10 characters. inviter becomes the login of the account that owns that
            // character, or stays null.
            if (inviter is null && codeOrName.Length <= 10)
            {
                // A separate persistence context is created for the lookup and disposed when the
                // block ends.
                using var context = player.GameContext.PersistenceContextProvider.CreateNewPlayerContext(player.GameContext.Configuration);
                inviter = (await context.GetAccountByCharacterNameAsync(codeOrName).ConfigureAwait(false))?.LoginName;
            }
        }

        // The highest Level attribute among the account's characters, 0 when there are none.
        // Example: characters at 150 and 80 and a current player level of 90 give 150.
        var maxLevel = player.Account.Characters.Select(c => (int)(c.Attributes.FirstOrDefault(a => a.Definition == Stats.Level)?.Value ?? 0f)).DefaultIfEmpty(0).Max();
        // The IP address is passed only when the player implements IHasIpAddress, otherwise null.
        var result = engine.RegisterInvite(login, inviter, (player as IHasIpAddress)?.IpAddress, Math.Max(maxLevel, player.Level));
        Save();

        await SendBoardAsync(player, true, new MissionBoardEvent("invite", result.ToString(), null, 0, null)).ConfigureAwait(false);
        return result;
    }

    /// <inheritdoc/>
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var now = DateTime.UtcNow;
        if (now < this._nextTickUtc)
            return;
        // The next tick is scheduled from now, not from the previous due time, so late calls don't
        // stack up ticks.
        this._nextTickUtc = now + TickInterval;

        var engine = GetEngine();
        var players = await gameContext.GetPlayersAsync().ConfigureAwait(false);
        // Players who left are removed so the dictionary doesn't keep them.
        foreach (var gone in this._lastTick.Keys.Except(players).ToList())
            this._lastTick.TryRemove(gone, out _);

        // Each player is counted inside their own try block, so one failure doesn't stop the
        // others.
        foreach (var player in players)
            if (IsCounted(player) && TryGetKeys(player, out var characterId, out var login))
                try
                {
                    // At most five minutes are counted at a time, so a missed tick doesn't count
                    // the whole gap.
                    var last = this._lastTick.TryGetValue(player, out var prev) ? prev : now - TickInterval;
                    // Stored before counting, so a failure further down still moves the mark
                    // forward.
                    this._lastTick[player] = now;
                    // Example: with no entry, last is now minus 60 seconds, giving 60. A 12-minute
                    // gap gives 300. A clock going back gives 0.
                    var seconds = (int)Math.Clamp((now - last).TotalSeconds, 0, 300);
                    // The helper flag is passed to AddOnlineTime with the seconds.
                    var helper = (player.Attributes?[Stats.IsMuHelperActive] ?? 0f) > 0f;

                    // Seconds are rounded to minutes with Math.Round's default to-even rule: 60
                    // gives 1, 90 gives 2, 150 gives 2, and 30 gives 0.
                    var finished = engine.AddProgress(characterId, MissionKind.PlayMinutes, (int)Math.Round(seconds / 60d), null, now);
                    var grants = new List<CoinGrant>();
                    // A milestone grant is returned when the online time reaches one.
                    if (engine.AddOnlineTime(login, seconds, helper, now) is { } milestone)
                        grants.Add(milestone);
                    grants.AddRange(engine.TakeOwed(login, now));
                    // Passed as already reserved, so GiveEarnedAsync doesn't call ReserveOrOwe for
                    // these grants.
                    await GiveEarnedAsync(player, grants, reserved: true).ConfigureAwait(false);
                    await NotifyFinishedAsync(player, finished).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    player.Logger.LogWarning(ex, "Missions: the minute of {Player} wasn't counted.", player);
                }

        // One save after all players, rather than one per player.
        Save();
    }

    /// <summary>
    ///     Lets the next periodic task run count at once, without waiting for the interval.
    /// </summary>
    public void ForceStart() => this._nextTickUtc = DateTime.UtcNow;

    /// <inheritdoc/>
    public async ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker? killer)
    {
        // Killing a summoned monster doesn't count.
        if (killed is not Monster monster || monster.SummonedBy is not null)
            return;

        // The credit goes to the player, the owner of a surrogate, or the player who summoned the
        // killing monster.
        var player = (killer as Player) ?? (killer as IPlayerSurrogate)?.Owner ?? (killer as Monster)?.SummonedBy;
        if (player is null || !IsCounted(player) || !TryGetKeys(player, out var characterId, out var login))
            return;

        var number = monster.Definition.Number;
        // -1 when the monster isn't on a map.
        var map = monster.CurrentMap?.Definition.Number ?? -1;
        // A MonsterNumber of zero or less matches any monster, and a negative MapNumber matches
        // any map. Example: a mission for monster 7 on any map counts every kill of monster number
        // 7.
        var finished = GetEngine().AddProgress(characterId, MissionKind.KillMonsters, 1,
            m => (m.MonsterNumber <= 0 || m.MonsterNumber == number) && (m.MapNumber < 0 || m.MapNumber == map));
        await NotifyFinishedAsync(player, finished).ConfigureAwait(false);
    }

    /// <inheritdoc/>
    public void CharacterLeveledUp(Player player)
    {
        if (!IsCounted(player) || !TryGetKeys(player, out var characterId, out var login))
            return;

        // Progress is added synchronously. Notifying and the level rewards run on a background
        // task because this method isn't async, and their exceptions are only logged.
        var finished = GetEngine().AddProgress(characterId, MissionKind.LevelUp, 1);
        _ = Task.Run(async () =>
        {
            try
            {
                await NotifyFinishedAsync(player, finished).ConfigureAwait(false);
                await CheckLevelRewardsAsync(player).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                player.Logger.LogWarning(ex, "Missions: the level rewards of {Player} weren't checked.", player);
            }
        });
    }

    /// <inheritdoc/>
    public async ValueTask MiniGameEndedAsync(MiniGameContext miniGame, Player? winner, IReadOnlyCollection<Player> finishers)
    {
        // Only the three listed mini-game types count; any other type returns without progress.
        var type = miniGame.Definition.Type switch
        {
            MiniGameType.BloodCastle => (MissionEventType?)MissionEventType.BloodCastle,
            MiniGameType.DevilSquare => MissionEventType.DevilSquare,
            MiniGameType.ChaosCastle => MissionEventType.ChaosCastle,
            _ => null
        };
        if (type is null)
            return;

        var engine = GetEngine();
        var now = DateTime.UtcNow;
        // The winner is appended so a winner missing from finishers is still handled. OfType drops
        // a null winner, and Distinct handles a finishing winner once.
        foreach (var player in finishers.Append(winner!).OfType<Player>().Distinct())
        {
            if (!IsCounted(player) || !TryGetKeys(player, out var characterId, out var _))
                continue;

            var finished = new List<MissionDefinition>();
            // FinishEvent counts only for finishers and WinEvent only for the winner, so a winner
            // who also finished gets both.
            if (finishers.Contains(player))
                finished.AddRange(engine.AddProgress(characterId, MissionKind.FinishEvent, 1,
                    m => m.EventType == MissionEventType.Any || m.EventType == type, now));
            if (player == winner)
                finished.AddRange(engine.AddProgress(characterId, MissionKind.WinEvent, 1,
                    m => m.EventType == MissionEventType.Any || m.EventType == type, now));
            await NotifyFinishedAsync(player, finished).ConfigureAwait(false);
        }
    }

    /// <inheritdoc/>
    public async ValueTask ItemCraftedAsync(Player player, CraftingResult result)
    {
        if (result != CraftingResult.Success || !IsCounted(player) || !TryGetKeys(player, out var characterId, out _))
            return;

        var finished = GetEngine().AddProgress(characterId, MissionKind.ChaosMachineMix, 1);
        await NotifyFinishedAsync(player, finished).ConfigureAwait(false);
    }

    /// <inheritdoc/>
    public async ValueTask MoneyPickedUpAsync(Player player, uint amount)
    {
        if (!IsCounted(player) || !TryGetKeys(player, out var characterId, out _))
            return;

        var finished = GetEngine().AddProgress(characterId, MissionKind.PickUpZen, amount);
        await NotifyFinishedAsync(player, finished).ConfigureAwait(false);
    }

    /// <inheritdoc/>
    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only the step from character selection into the world counts; every other state change
        // is ignored.
        if (previousState != PlayerState.CharacterSelection || currentState != PlayerState.EnteredWorld || !IsCounted(player) || !TryGetKeys(player, out var characterId, out var login))
            return ValueTask.CompletedTask;

        var engine = GetEngine();
        engine.SetAddress(login, (player as IHasIpAddress)?.IpAddress);
        // The character's name and account are recorded under the store lock, and Changed marks
        // the store so the next Save writes it.
        lock (engine.Store.Lock)
        {
            var state = engine.Store.Character(characterId);
            state.Name = player.SelectedCharacter?.Name;
            state.Account = login;
            engine.Store.Changed();
        }
        // Seeds the last tick so the first tick counts only the time since entering the world.
        this._lastTick[player] = DateTime.UtcNow;

        // Rewards are checked on a background task so the state change isn't delayed; failures are
        // logged.
        _ = Task.Run(async () =>
        {
            try
            {
                await CheckLevelRewardsAsync(player).ConfigureAwait(false);
                // Grants that were owed because of the cap are given now.
                await GiveEarnedAsync(player, engine.TakeOwed(login, DateTime.UtcNow), reserved: true).ConfigureAwait(false);
                Save();
            }
            catch (Exception ex)
            {
                player.Logger.LogWarning(ex, "Missions: the rewards of {Player} weren't checked.", player);
            }
        });
        return ValueTask.CompletedTask;
    }

    /// <summary>
    ///     Real characters counted — not those of bots, not offline players, and not template players.
    /// </summary>
    private static bool IsCounted(Player player) =>
        player is not OfflinePlayer and { Account.IsBot: false, IsTemplatePlayer: false } && player.SelectedCharacter is not null;

    /// <summary>
    ///     The character and the account of a player — <c>false</c> when there isn't a character
    ///     selected (or it isn't persisted yet) to keep the progress of.
    /// </summary>
    private static bool TryGetKeys(Player player, out string characterId, out string login)
    {
        characterId = player.SelectedCharacter?.Id.ToString() ?? string.Empty;
        login = player.Account?.LoginName ?? string.Empty;
        // An empty Guid means the character isn't persisted yet, so it has no progress key.
        // SelectedCharacter is non-null here, since characterId isn't empty.
        return characterId.Length > 0 && login.Length > 0 && player.SelectedCharacter!.Id != Guid.Empty;
    }

    /// <summary>
    ///     Gives a reward — items, zen and coins. Items and zen are all or nothing: when something
    ///     doesn't fit, the items already added are removed again.
    /// </summary>
    private static async ValueTask<MissionClaimResult> GiveRewardAsync(Player player, string login, MissionReward reward, string reference, string reason)
    {
        var inventory = player.Inventory;
        // Without an inventory nothing is given, and BagFull is returned.
        if (inventory is null)
            return MissionClaimResult.BagFull;

        var added = new List<Item>();
        foreach (var entry in reward.Items.Where(i => i.Count > 0))
        {
            // An unknown item definition is skipped and the rest of the reward is still given.
            var definition = player.GameContext.Configuration.Items.FirstOrDefault(d => d.Group == entry.Group && d.Number == entry.Number);
            if (definition is null)
            {
                player.Logger.LogWarning("Missions: the reward item {Group} {Number} doesn't exist; it's left out.", entry.Group, entry.Number);
                continue;
            }
            for (var i = 0; i < entry.Count; i++)
            {
                var item = player.PersistenceContext.CreateNew<Item>();
                item.Definition = definition;
                // The level is capped at the definition's maximum.
                item.Level = Math.Min(entry.Level, definition.MaximumItemLevel);
                item.Durability = item.GetMaximumDurabilityOfOnePiece();
                // When an item doesn't fit, the new item is deleted and every item added before is
                // removed and deleted, so the bag is left as it was.
                if (!await inventory.AddItemAsync(item).ConfigureAwait(false))
                {
                    await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
                    foreach (var back in added)
                    {
                        await inventory.RemoveItemAsync(back).ConfigureAwait(false);
                        await player.PersistenceContext.DeleteAsync(back).ConfigureAwait(false);
                    }
                    return MissionClaimResult.BagFull;
                }
                added.Add(item);
            }
        }
        // When the zen can't be added, the items already added are removed and deleted.
        if (reward.Zen > 0 && !player.TryAddMoney(reward.Zen))
        {
            foreach (var item in added)
            {
                await inventory.RemoveItemAsync(item).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
            }
            return MissionClaimResult.ZenFull;
        }

        // Coins come after items and zen. When the granter fails, the zen and the items are rolled back.
        if (reward.Coins > 0 && !await MissionCoinGranter.GrantRewardAsync(player.GameContext, new CoinGrant(login, reward.CoinType, reward.Coins, reason, reference)).ConfigureAwait(false))
        {
            // A failed coin grant takes the zen back and removes and deletes the items.
            if (reward.Zen > 0)
                player.TryRemoveMoney(reward.Zen);
            foreach (var item in added)
            {
                await inventory.RemoveItemAsync(item).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
            }
            return MissionClaimResult.Unknown;
        }

        // The client is told about items only after items, zen and coins have all succeeded, so it
        // never sees items that get rolled back.
        foreach (var item in added)
            await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);
        if (reward.Zen > 0)
            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);

        player.Logger.LogInformation("Missions: {Player} got the reward of {Reference}.", player, reference);
        return MissionClaimResult.Ok;
    }

    /// <summary>
    ///     The level and reset milestones, and the invitation rewards. Grants for another account
    ///     are given directly; the player's own are given under the cap.
    /// </summary>
    private async ValueTask CheckLevelRewardsAsync(Player player)
    {
        if (!TryGetKeys(player, out var characterId, out var login))
            return;

        var engine = GetEngine();
        // Resets come from the player's attribute, 0 when there are no attributes.
        var resets = (int)(player.Attributes?[Stats.Resets] ?? 0f);
        var grants = new List<CoinGrant>(engine.TakeMilestones(characterId, login, player.SelectedCharacter!.Name, player.Level, resets));
        var inviteRewards = engine.TakeInviteRewards(login, player.Level);
        var now = DateTime.UtcNow;
        // Invite rewards for another account go through the cap and are granted here, and an owed
        // one waits. The player's own are added to the list and decided in GiveEarnedAsync.
        foreach (var invited in inviteRewards)
            if (!string.Equals(invited.LoginName, login, StringComparison.OrdinalIgnoreCase))
            {
                if (engine.ReserveOrOwe(invited, now))
                    await MissionCoinGranter.GrantRewardAsync(player.GameContext, invited).ConfigureAwait(false);
            }
            else
                grants.Add(invited);
        await GiveEarnedAsync(player, grants, reserved: false).ConfigureAwait(false);
        Save();
    }

    /// <summary>
    ///     Gives the coin grants and tells the player about them. <paramref name="reserved"/> = the
    ///     cap was already reserved; otherwise it's decided now, and a grant that doesn't fit under
    ///     the cap is owed.
    /// </summary>
    private async ValueTask GiveEarnedAsync(Player player, IEnumerable<CoinGrant> grants, bool reserved)
    {
        var engine = GetEngine();
        var now = DateTime.UtcNow;
        var given = 0;
        string? reason = null;
        foreach (var grant in grants)
        {
            // A grant is given only when it was already reserved or fits under the cap now; the
            // granter must also succeed.
            var go = reserved || engine.ReserveOrOwe(grant, now);
            if (go)
                go = await MissionCoinGranter.GrantRewardAsync(player.GameContext, grant).ConfigureAwait(false);
            if (go)
            {
                // given sums the successful amounts, and reason is that of the last success.
                // Example: grants of 10 and 5 where the second fails give 10 with the first
                // reason.
                given += grant.Amount;
                reason = grant.Reason;
            }
        }
        // The board is sent only when at least one coin was given.
        if (given > 0)
            await SendBoardAsync(player, false, new MissionBoardEvent("coins", "Ok", null, given, reason)).ConfigureAwait(false);
    }

    /// <summary>
    /// Logs the finished mission ids and resends the board with them; returns early when none
    /// finished.
    /// </summary>
    private async ValueTask NotifyFinishedAsync(Player player, IReadOnlyList<MissionDefinition> finished)
    {
        if (finished.Count == 0)
            return;

        player.Logger.LogInformation("Missions: {Player} finished {Missions}.", player, string.Join(", ", finished.Select(m => m.Id)));
        await SendBoardAsync(player, false, new MissionBoardEvent("finished", "Ok", finished.Select(m => m.Id).ToList(), 0)).ConfigureAwait(false);
    }

    /// <summary>
    /// Writes the shared store under its lock, and only when it changed.
    /// </summary>
    private void Save()
    {
        var store = GetEngine().Store;
        lock (store.Lock)
            store.SaveIfChanged();
    }
}
