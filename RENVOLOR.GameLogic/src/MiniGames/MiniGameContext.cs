using System.Collections.Concurrent;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.DataModel.Statistics;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.GameLogic.Views.World;
using RENVOLOR.Interfaces;
using RENVOLOR.Network.Packets.ServerToClient;

namespace RENVOLOR.GameLogic.MiniGames;

/// <summary>
/// The context of one running mini game: its definition, its map, its players and its state.
/// The changes of the state fire the mini game plug-in points. Once started, it plays its definition: the spawn waves
/// at their start times, the change events in their order as the kills of their targets reach them; at its end the
/// finishers get the rewards of their places (by their kills) and a ranking row, and leave the map after the exit duration.
/// </summary>
public class MiniGameContext
{
    private readonly ConcurrentDictionary<Player, byte> players = new();
    private readonly ConcurrentQueue<Monster> monsters = new();
    private readonly ConcurrentQueue<(Player Killer, MonsterDefinition? Killed)> kills = new();
    private readonly CancellationTokenSource ending = new();
    private readonly object eventLock = new();
    private readonly Guid instanceId = Guid.NewGuid();
    private DateTime startedAtUtc;
    private int eventIndex;
    private int eventKills;

    /// <summary>
    /// Initializes a new instance of the <see cref="MiniGameContext"/> class.
    /// </summary>
    /// <param name="definition">The definition of the mini game.</param>
    /// <param name="gameContext">The game context.</param>
    /// <param name="map">The map on which the game is played.</param>
    public MiniGameContext(MiniGameDefinition definition, IGameContext gameContext, GameMap map)
    {
        this.Definition = definition;
        this.GameContext = gameContext;
        this.Map = map;
        gameContext.MiniGames.Add(this);
    }

    /// <summary>
    /// Gets the definition of the mini game.
    /// </summary>
    public MiniGameDefinition Definition { get; }

    /// <summary>
    /// Gets the game context.
    /// </summary>
    public IGameContext GameContext { get; }

    /// <summary>
    /// Gets the map on which the game is played.
    /// </summary>
    public GameMap Map { get; }

    /// <summary>
    /// Gets the state of the game.
    /// </summary>
    public MiniGameState State { get; private set; }

    /// <summary>
    /// Gets a value indicating whether players may kill each other in this game.
    /// </summary>
    public virtual bool AllowPlayerKilling => false;

    /// <summary>
    /// Gets the number of players in the game.
    /// </summary>
    public int PlayerCount => this.players.Count;

    /// <summary>
    /// Gets the players of the game.
    /// </summary>
    public IReadOnlyCollection<Player> Players => this.players.Keys.ToList();

    /// <summary>
    /// Gets a value indicating whether all change events of the game are reached.
    /// </summary>
    public bool Success => this.eventIndex >= this.Definition.ChangeEvents.Count;

    /// <summary>
    /// Gets the monsters which the game spawned and which are still on its map.
    /// </summary>
    protected IEnumerable<Monster> Monsters => this.monsters;

    /// <summary>
    /// Gets the gate at which a player of this game spawns; by default the entrance of the game.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The gate, or <c>null</c> if the game names none.</returns>
    public virtual ExitGate? GetSpawnGate(Player player) => this.Definition.Entrance;

    /// <summary>
    /// Determines whether the player may use the skill on the target in this game; by default every skill is allowed.
    /// </summary>
    /// <param name="skill">The skill.</param>
    /// <param name="player">The player.</param>
    /// <param name="target">The target.</param>
    /// <returns><c>true</c> if the skill may be used.</returns>
    public virtual bool IsSkillAllowed(Skill skill, Player player, IAttackable target) => true;

    /// <summary>
    /// Opens the entrance of the game.
    /// </summary>
    /// <returns>The task.</returns>
    public async ValueTask OpenEntranceAsync()
    {
        this.State = MiniGameState.Open;
        if (this.GameContext.PlugInManager.GetPlugInPoint<IMiniGameEntranceOpenedPlugIn>() is { } plugIn)
        {
            await plugIn.MiniGameEntranceOpenedAsync(this).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Lets the player enter the game, while its entrance is open and it has space, if its level, class and state
    /// fit the definition and it has the ticket and the entrance fee, which are taken.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The result.</returns>
    public async ValueTask<MiniGameEnterResult> TryEnterAsync(Player player)
    {
        var definition = this.Definition;
        var characterClass = player.SelectedCharacter?.CharacterClass;
        var (minimum, maximum) = characterClass?.LevelWarpRequirementReductionPercent > 0 && definition.MinimumSpecialCharacterLevel > 0
            ? (definition.MinimumSpecialCharacterLevel, definition.MaximumSpecialCharacterLevel)
            : (definition.MinimumCharacterLevel, definition.MaximumCharacterLevel);
        var ticket = player.Inventory?.Items.FirstOrDefault(item => (item.Definition == definition.TicketItem && item.Level == definition.TicketItemLevel)
                                                                    || (definition.FreeTicketItem is not null && item.Definition == definition.FreeTicketItem));
        var result = this.State != MiniGameState.Open ? MiniGameEnterResult.NotOpen
            : player.CurrentMiniGame is not null ? MiniGameEnterResult.Failed
            : this.Definition.MaximumPlayerCount > 0 && this.players.Count >= this.Definition.MaximumPlayerCount ? MiniGameEnterResult.Full
            : player.Level < minimum ? MiniGameEnterResult.CharacterLevelTooLow
            : maximum > 0 && player.Level > maximum ? MiniGameEnterResult.CharacterLevelTooHigh
            : definition.RequiresMasterClass && characterClass?.IsMasterClass != true ? MiniGameEnterResult.Failed
            : !definition.ArePlayerKillersAllowedToEnter && player.SelectedCharacter?.State >= HeroState.PlayerKiller1stStage ? MiniGameEnterResult.PlayerKillerCantEnter
            : (definition.TicketItem ?? definition.FreeTicketItem) is not null && ticket is null ? MiniGameEnterResult.Failed
            : player.Money < definition.EntranceFee ? MiniGameEnterResult.NotEnoughMoney
            : this.players.TryAdd(player, 0) ? MiniGameEnterResult.Success : MiniGameEnterResult.Failed;
        if (result != MiniGameEnterResult.Success)
        {
            return result;
        }

        player.CurrentMiniGame = this;
        if (definition.EntranceFee > 0 && player.TryRemoveMoney(definition.EntranceFee))
        {
            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
        }

        if (ticket is not null && (definition.TicketItem ?? definition.FreeTicketItem) is not null)
        {
            await player.DestroyInventoryItemAsync(ticket).ConfigureAwait(false);
        }

        if (this.GetSpawnGate(player) is { } gate)
        {
            await player.WarpToAsync(gate).ConfigureAwait(false);
        }

        return result;
    }

    /// <summary>
    /// Removes the player from the game.
    /// </summary>
    /// <param name="player">The player.</param>
    public void Leave(Player player)
    {
        if (this.players.TryRemove(player, out _) && player.CurrentMiniGame == this)
        {
            player.CurrentMiniGame = null;
        }
    }

    /// <summary>
    /// Starts the game with the players who entered; with less than its minimum player count it isn't played and ends.
    /// </summary>
    /// <returns>The task.</returns>
    public virtual async ValueTask StartAsync()
    {
        if (this.players.Count < this.Definition.MinimumPlayerCount)
        {
            await this.ForAllPlayersAsync(player => player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.MiniGameCantStartWithLessThanPlayers)).AsTask()).ConfigureAwait(false);
            await this.EndAsync(null, []).ConfigureAwait(false);
            return;
        }

        this.State = MiniGameState.Playing;
        this.startedAtUtc = DateTime.UtcNow;
        if (this.GameContext.PlugInManager.GetPlugInPoint<IMiniGameStartedPlugIn>() is { } plugIn)
        {
            await plugIn.MiniGameStartedAsync(this, this.Players).ConfigureAwait(false);
        }

        await this.ShowStateAsync().ConfigureAwait(false);
        _ = Task.Run(this.PlayAsync);
    }

    /// <summary>
    /// Counts the kill of a player of the game towards the next change event; reaching it shows its message, spawns its
    /// area and applies its terrain changes, and the game whose events are all reached ends with success.
    /// </summary>
    /// <param name="killer">The killer.</param>
    /// <param name="killed">The killed monster or player.</param>
    /// <returns>The task.</returns>
    public async ValueTask CountKillAsync(Player killer, IAttackable killed)
    {
        if (this.State != MiniGameState.Playing || !this.players.ContainsKey(killer))
        {
            return;
        }

        var definition = (killed as NonPlayerCharacter)?.Definition;
        this.kills.Enqueue((killer, definition));
        MiniGameChangeEvent? reached = null;
        lock (this.eventLock)
        {
            if (this.NextEvent is { } next
                && (next.Target == KillTarget.Player ? killed is Player : definition is not null && (next.TargetDefinition is null || next.TargetDefinition == definition))
                && ++this.eventKills >= this.RequiredKills(next))
            {
                (reached, this.eventKills) = (next, 0);
                this.eventIndex++;
            }
        }

        if (reached is not null)
        {
            await this.ReachAsync(reached).ConfigureAwait(false);
        }

        await this.ShowStateAsync().ConfigureAwait(false);
        if (reached is not null && this.Success)
        {
            _ = Task.Run(() => this.EndAsync(null, this.Players).AsTask());
        }
    }

    /// <summary>
    /// Ends the game and tells the plug-ins who won and who finished it; the finishers get the rewards of their places
    /// (ranked by their kills) and, if the definition saves ranking statistics, a ranking row. The monsters of the game
    /// leave the map, its players after the exit duration.
    /// </summary>
    /// <param name="winner">The winner, if there is one.</param>
    /// <param name="finishers">The players who finished the game.</param>
    /// <returns>The task.</returns>
    public virtual async ValueTask EndAsync(Player? winner, IReadOnlyCollection<Player> finishers)
    {
        if (this.State == MiniGameState.Ended)
        {
            return;
        }

        var played = this.State == MiniGameState.Playing;
        this.State = MiniGameState.Ended;
        await this.ending.CancelAsync().ConfigureAwait(false);
        this.GameContext.MiniGames.Remove(this);
        if (this.GameContext.PlugInManager.GetPlugInPoint<IMiniGameEndedPlugIn>() is { } plugIn)
        {
            await plugIn.MiniGameEndedAsync(this, winner, finishers).ConfigureAwait(false);
        }

        if (played)
        {
            await this.ShowStateAsync().ConfigureAwait(false);
        }

        var ranked = finishers.OrderByDescending(this.KillsOf).ToList();
        for (var place = 1; place <= ranked.Count; place++)
        {
            await this.RewardAsync(ranked[place - 1], place).ConfigureAwait(false);
        }

        var leaving = this.Players;
        foreach (var player in leaving)
        {
            this.Leave(player);
        }

        while (this.monsters.TryDequeue(out var monster))
        {
            await monster.DisposeAsync().ConfigureAwait(false);
        }

        _ = Task.Run(() => this.ExitAsync(leaving));
    }

    /// <summary>
    /// Plays the game once it started: the spawn waves of the definition come at their start times.
    /// </summary>
    /// <returns>The task.</returns>
    protected virtual async Task PlayAsync()
    {
        try
        {
            foreach (var wave in this.Definition.SpawnWaves.OrderBy(w => w.StartTime).ToList())
            {
                var wait = wave.StartTime - (DateTime.UtcNow - this.startedAtUtc);
                await Task.Delay(wait > TimeSpan.Zero ? wait : TimeSpan.Zero, this.ending.Token).ConfigureAwait(false);
                await this.SpawnWaveAsync(wave.WaveNumber).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    /// <summary>
    /// Spawns the wave of the number: the spawn areas of the game's map with the <see cref="SpawnTrigger.Event"/> trigger
    /// and that wave number, with the message of the definition's spawn wave of that number.
    /// </summary>
    /// <param name="waveNumber">The wave number.</param>
    /// <returns>The spawned monsters.</returns>
    protected async Task<IReadOnlyList<Monster>> SpawnWaveAsync(byte waveNumber)
    {
        var spawned = new List<Monster>();
        foreach (var area in this.Map.Definition.MonsterSpawns?.Where(a => a.SpawnTrigger == SpawnTrigger.Event && a.WaveNumber == waveNumber).ToList() ?? [])
        {
            spawned.AddRange(await this.SpawnAsync(area).ConfigureAwait(false));
        }

        if (this.Definition.SpawnWaves?.FirstOrDefault(w => w.WaveNumber == waveNumber)?.Message.ToString() is { Length: > 0 } message)
        {
            await this.ShowGoldenMessageAsync(message).ConfigureAwait(false);
        }

        return spawned;
    }

    /// <summary>
    /// Does the action for each player of the game.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <returns>The task.</returns>
    protected async ValueTask ForAllPlayersAsync(Func<Player, Task> action)
    {
        foreach (var player in this.Players)
        {
            await action(player).ConfigureAwait(false);
        }
    }

    private MiniGameChangeEvent? NextEvent => this.Definition.ChangeEvents.OrderBy(e => e.Index).ElementAtOrDefault(this.eventIndex);

    private int RequiredKills(MiniGameChangeEvent changeEvent) => changeEvent.NumberOfKills * (changeEvent.MultiplyKillsByPlayers ? Math.Max(1, this.players.Count) : 1);

    private int KillsOf(Player player) => this.kills.Count(kill => kill.Killer == player);

    private async Task<IReadOnlyList<Monster>> SpawnAsync(MonsterSpawnArea area)
    {
        var spawned = new List<Monster>();
        for (var i = 0; area.MonsterDefinition is { IsActive: true, ObjectKind: NpcObjectKind.Monster } && i < Math.Max((short)1, area.Quantity); i++)
        {
            var monster = new Monster(area, area.MonsterDefinition, this.Map, this.GameContext.DropGenerator, new BasicMonsterIntelligence(), this.GameContext.PlugInManager, this.GameContext.PathFinderPool);
            monster.Initialize();
            await this.Map.AddAsync(monster).ConfigureAwait(false);
            monster.OnSpawn();
            spawned.Add(monster);
            this.monsters.Enqueue(monster);
        }

        return spawned;
    }

    private async ValueTask ReachAsync(MiniGameChangeEvent changeEvent)
    {
        if (changeEvent.Message.ToString() is { Length: > 0 } message)
        {
            await this.ShowGoldenMessageAsync(message).ConfigureAwait(false);
        }

        if (changeEvent.SpawnArea is { } area)
        {
            await this.SpawnAsync(area).ConfigureAwait(false);
        }

        foreach (var change in changeEvent.TerrainChanges)
        {
            for (var x = change.StartX; x <= change.EndX; x++)
            {
                for (var y = change.StartY; y <= change.EndY; y++)
                {
                    if (change.TerrainAttribute == TerrainAttributeType.Safezone)
                    {
                        this.Map.Terrain.SafezoneMap[x, y] = change.SetTerrainAttribute;
                    }
                    else if (change.TerrainAttribute is TerrainAttributeType.Blocked or TerrainAttributeType.NoGround)
                    {
                        this.Map.Terrain.WalkMap[x, y] = !change.SetTerrainAttribute;
                    }
                }
            }
        }
    }

    private async ValueTask RewardAsync(Player player, int place)
    {
        var success = this.Success ? MiniGameSuccessFlags.Success : MiniGameSuccessFlags.Normal;
        var kills = this.KillsOf(player);
        await player.ShowBlueMessageAsync($"{this.Definition.Name}: place {place} with {kills} kill(s){(this.Success ? ", success" : string.Empty)}").ConfigureAwait(false);
        foreach (var reward in this.Definition.Rewards.Where(r => (r.Rank is null || r.Rank == place)
                     && (r.RequiredSuccess == MiniGameSuccessFlags.None || r.RequiredSuccess.HasFlag(success))
                     && (r.RequiredKill is null || this.kills.Contains((player, r.RequiredKill)))).ToList())
        {
            if (reward.RewardType == MiniGameRewardType.Coin && player.Account is { } account)
            {
                account.WCoinC += reward.RewardAmount;
                await player.ShowBlueMessageAsync($"Reward: {reward.RewardAmount} coin(s)").ConfigureAwait(false);
            }
            else if (reward.RewardType == MiniGameRewardType.EventMessage)
            {
                await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync($"Reward of place {place}: {reward.RewardAmount}", MessageType.GoldenCenter)).ConfigureAwait(false);
            }

            if (reward.ItemReward?.PossibleItems.ElementAtOrDefault(Rand.NextInt(0, reward.ItemReward.PossibleItems.Count)) is { } itemDefinition
                && player.Inventory is { } inventory)
            {
                var item = new TemporaryItem { Definition = itemDefinition };
                item.Durability = item.GetMaximumDurabilityOfOnePiece();
                if (inventory.CheckInvSpace(item) is { } slot && item.MakePersistent(player.PersistenceContext) is var persistent
                    && await inventory.AddItemAsync(slot, persistent).ConfigureAwait(false))
                {
                    await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(persistent)).ConfigureAwait(false);
                }
            }
        }

        if (this.Definition.SaveRankingStatistics)
        {
            var entry = player.PersistenceContext.CreateNew<MiniGameRankingEntry>();
            (entry.Character, entry.MiniGame, entry.GameInstanceId, entry.Rank, entry.Score, entry.Timestamp)
                = (player.SelectedCharacter, this.Definition, this.instanceId, place, kills, DateTime.UtcNow);
        }

        await player.SaveProgressAsync().ConfigureAwait(false);
    }

    private async Task ExitAsync(IReadOnlyCollection<Player> leaving)
    {
        await Task.Delay(this.Definition.ExitDuration).ConfigureAwait(false);
        foreach (var player in leaving.Where(p => p.CurrentMap == this.Map))
        {
            if (player.GetDefaultSpawnGate() is { } gate)
            {
                await player.WarpToAsync(gate).ConfigureAwait(false);
                await player.InvokeViewPlugInAsync<IMapChangePlugIn>(p => p.MapChangeFailedAsync()).ConfigureAwait(false);
            }
        }
    }

    private async ValueTask ShowGoldenMessageAsync(string message)
        => await this.ForAllPlayersAsync(player => player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(message, MessageType.GoldenCenter)).AsTask()).ConfigureAwait(false);

    private async ValueTask ShowStateAsync()
    {
        var (playing, ended) = this.Definition.Type switch
        {
            MiniGameType.BloodCastle => (BloodCastleState.Status.BloodCastleStarted, BloodCastleState.Status.BloodCastleEnded),
            MiniGameType.ChaosCastle => (BloodCastleState.Status.ChaosCastleRunning, BloodCastleState.Status.ChaosCastleEnded),
            _ => ((BloodCastleState.Status?)null, (BloodCastleState.Status?)null),
        };
        if ((this.State == MiniGameState.Ended ? ended : playing) is not { } state)
        {
            return;
        }

        var left = this.State == MiniGameState.Ended ? TimeSpan.Zero : this.Definition.GameDuration - (DateTime.UtcNow - this.startedAtUtc);
        var (needed, killed) = this.NextEvent is { } next ? (this.RequiredKills(next), this.eventKills) : (0, 0);
        await this.ForAllPlayersAsync(player => player.InvokeViewPlugInAsync<IMiniGameStateViewPlugIn>(
            p => p.ShowMiniGameStateAsync(state, (ushort)Math.Max(0, Math.Ceiling(left.TotalSeconds)), (ushort)needed, (ushort)killed)).AsTask()).ConfigureAwait(false);
    }
}
