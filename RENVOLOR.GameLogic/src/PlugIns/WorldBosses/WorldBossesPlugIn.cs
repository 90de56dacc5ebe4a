/*
 * Runs bosses on a schedule for the game servers that share this process. On each server a
 * periodic tick asks the engine for soon, spawn and despawn actions for the bosses that server
 * hosts, and a spawn places a real Monster on a map. The hit and kill listeners use the static
 * Monsters and Instances maps to turn that monster back into its engine instance. They record
 * damage per character, and a kill is passed to announcements and to other plug-ins before rewards
 * are paid. Owed rewards are taken from the engine, tried, and the ones not given are handed back
 * so they can wait. Mini game ends and castle siege results add weekly ranking points, and the
 * engine's store is written through Save after each step that changes it.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.PlugIns.Community;
using RENVOLOR.GameLogic.PlugIns.Guilds;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.SeasonPlan;
using RENVOLOR.GameLogic.PlugIns.TopRaces;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// Bosses that appear on a schedule and act like world events: an
/// announcement in game and on Discord before one appears, the boss itself,
/// and at the end rewards for the players who fought it.
///
/// Everything is persisted, so a reward nobody could take – their character
/// was not online – is kept until they next can.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.WorldBossesPlugIn_Name), Description = nameof(PlugInResources.WorldBossesPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("D2C7A915-48E3-4B6F-9A1D-7E0B5C3F8A64")]
public class WorldBossesPlugIn : IPeriodicTaskPlugIn,
                                 IAttackableGotHitPlugIn, IAttackableGotKilledPlugIn,
                                 IMiniGameEndedPlugIn, ICastleSiegeStateChangedPlugIn,
                                 IPlayerStateChangedPlugIn,
                                 ISupportCustomConfiguration<WorldBossesConfiguration>,
                                 ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// The source name passed with every coin grant this class makes, for ranking, castle siege and
    /// boss rewards alike.
    /// </summary>
    public const string GrantedBy = "RENVOLOR world bosses";

    /// <summary>
    /// The shortest gap between two ticks. ExecuteTaskAsync returns at once when it is called
    /// earlier, so the host can call it more often than this.
    /// </summary>
    private static readonly TimeSpan TickInterval = TimeSpan.FromSeconds(5);
    /// <summary>
    /// How often the online players of a server are checked for owed rewards. The first check comes
    /// one interval after construction, while the first tick may run at once.
    /// </summary>
    private static readonly TimeSpan DeliveryInterval = TimeSpan.FromMinutes(1);

    /// <summary>
    /// Players who recently did counted damage to a boss, with the time of their last hit.
    /// PushFightersAsync sends them the board on each tick and drops an entry after one minute
    /// without a hit, or once the player has disconnected.
    /// </summary>
    private readonly ConcurrentDictionary<Player, DateTime> _fighting = new();

    private DateTime _nextTickUtc = DateTime.UtcNow;
    private DateTime _nextDeliveryUtc = DateTime.UtcNow + DeliveryInterval;
    /// <summary>
    /// 1 while a tick is running, 0 otherwise. Interlocked.Exchange makes a second call that
    /// overlaps a running tick return instead of running alongside it.
    /// </summary>
    private int _running;

    /// <summary>
    /// May still be null when the plug-in is first used. GetEngine and GetHostedBosses fall back to
    /// a new default configuration in that case.
    /// </summary>
    public WorldBossesConfiguration Configuration { get; set; } = null!;

    /// <summary>
    /// The engine, cached together with the exact configuration object it was built from. Putting a
    /// different object into Configuration makes GetEngine build a new engine and open its store
    /// again.
    /// </summary>
    private (WorldBossesConfiguration Used, WorldBossEngine Engine)? _engine;

    /// <summary>
    /// Every server here and the contexts used to write to each.
    /// </summary>
    private static readonly ConcurrentDictionary<byte, IGameContext> Contexts = new();
    /// <summary>
    /// Maps an engine instance id to the live monster. It is static, so it lives as long as the
    /// process, and CheckMonstersAsync treats a live boss that is missing here as lost.
    /// </summary>
    private static readonly ConcurrentDictionary<string, Monster> Monsters = new(StringComparer.Ordinal);
    /// <summary>
    /// The reverse of Monsters, used by the hit and kill listeners to tell a boss from an ordinary
    /// monster. SpawnAsync, DespawnAsync and EndWithKillAsync change both maps together.
    /// </summary>
    private static readonly ConcurrentDictionary<Monster, string> Instances = new();
    /// <summary>
    /// Allows one holder at a time. It keeps the placing and registering of a boss apart from the
    /// lost-boss check in CheckMonstersAsync.
    /// </summary>
    private static readonly SemaphoreSlim SpawnLock = new(1, 1);

    /// <summary>
    /// Looks the plug-in up among the active IPlayerStateChangedPlugIn plug-ins, an interface this
    /// class implements. It returns null when the plug-in is not active on that context.
    /// </summary>
    public static WorldBossesPlugIn? Get(IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<WorldBossesPlugIn>().FirstOrDefault();

    /// <summary>
    /// Spawns a configured boss at once – for testing, and for the GM that
    /// should show one without waiting for its hour. It is spawned on the
    /// server it lives on, and is still refused while it is alive, since
    /// there are never two of one boss.
    /// </summary>
    /// <returns>"Ok", "NotFound", "Alive" or "Failed".</returns>
    public static async ValueTask<string> SpawnNowAsync(IEnumerable<IGameContext> gameContexts, string bossId)
    {
        // The list is made once because it is walked twice: once to register the contexts and once
        // to find the host.
        var contexts = gameContexts.ToList();

        foreach (var gameContext in contexts)
        {
            // Every context is registered before any host check. For a boss with no configured
            // server, HostOf picks the lowest known id, so this decides which server counts as its
            // host. TryAdd keeps an entry that is already there.
            Contexts.TryAdd(ServerIdOf(gameContext), gameContext);
        }

        foreach (var gameContext in contexts)
        {
            var plugIn = Get(gameContext);
            var boss = plugIn?.GetEngine().Boss(bossId);

            // Only the host server spawns the boss. Example: a boss with GameServerId -1 and known
            // servers 2 and 5 is hosted on 2, so the pass for 5 is skipped.
            if (boss == null || plugIn!.HostOf(boss) != ServerIdOf(gameContext))
            {
                continue;
            }

            // A boss id never has two live instances. This call refuses while one is alive,
            // whichever server it is on.
            if (plugIn.GetEngine().AllAlive().Any(a => a.BossId == boss.Id))
            {
                return "Alive";
            }

            var alive = await plugIn.SpawnAsync(gameContext, boss).ConfigureAwait(false);

            // Writes the registered spawn. When nothing changed, SaveIfChanged has nothing to
            // write.
            plugIn.Save();

            // SpawnAsync returns null when the monster definition, the map or a free spot is
            // missing, and that case is reported as "Failed".
            return alive == null ? "Failed" : "Ok";
        }

        // Reached when no context has the plug-in with this boss, or when no context is the boss's
        // host.
        return "NotFound";
    }

    public object CreateDefaultConfig() => new WorldBossesConfiguration();

    public WorldBossEngine GetEngine()
    {
        // The default is written back into Configuration, so on the next call the reference check
        // finds the cached engine.
        var configuration = Configuration ??= new WorldBossesConfiguration();

        if (_engine is { } cached && ReferenceEquals(cached.Used, configuration))
        {
            return cached.Engine;
        }

        var engine = new WorldBossEngine(configuration, WorldBossStore.Open(configuration.FileName));

        _engine = (configuration, engine);

        return engine;
    }

    /// <summary>The bosses a server is the one that owns the fights of.</summary>
    public IEnumerable<WorldBossDefinition> GetHostedBosses(byte serverId) =>
        GetHostedBosses(Configuration ?? new WorldBossesConfiguration(), serverId);

    /// <summary>
    /// Sends a player the board, with the map names in the player's language.
    /// </summary>
    public async ValueTask SendStateAsync(Player player, bool requested, WorldBossBoardEvent boardEvent = null)
    {
        // A player without a selected character or a login gets no board.
        if (!TryGetKeys(player, out var characterId, out var login))
        {
            return;
        }

        // The board is built for this character at the current time, with map names translated
        // into the player's own culture.
        var json = WorldBossBoardWriter.WriteBoard(
            GetEngine(), characterId, DateTime.UtcNow,
            map => MapName(player.GameContext, map, player.Culture),
            boardEvent);

        await player.InvokeViewPlugInAsync<IRenvolorWorldBossesViewPlugIn>(
            p => p.ShowWorldBossesAsync(json, requested)).ConfigureAwait(false);
    }

    /// <summary>Gives the player what they are owed and shows the result.</summary>
    public async ValueTask ClaimAsync(Player player)
    {
        // When any reward is kept, the result is "BagFull". This includes a reward that is kept
        // because its delivery threw, since every kept reward is counted.
        var (given, keptForBags) = await DeliverAsync(player).ConfigureAwait(false);

        // Saved before the board is sent, so the rewards taken out of the store and handed back
        // are written first.
        Save();

        await SendStateAsync(player, true, new WorldBossBoardEvent(
            "claim", keptForBags > 0 ? "BagFull" : given > 0 ? "Ok" : "Nothing",
            null, null, null, 0, false)).ConfigureAwait(false);
    }

    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        // The time gate is checked before the flag is taken, so an early call never touches
        // _running.
        var now = DateTime.UtcNow;

        if (now < _nextTickUtc || Interlocked.Exchange(ref _running, 1) == 1)
        {
            return;
        }

        try
        {
            // The next tick time is set at the start of the tick, so a tick that fails also waits
            // a full interval.
            _nextTickUtc = now + TickInterval;

            var serverId = ServerIdOf(gameContext);

            // Refreshes this server's context on every tick. FindPlayerAsync, ForEachPlayerAsync
            // and HostOf all read from Contexts.
            Contexts[serverId] = gameContext;

            var engine = GetEngine();

            // Kills and lost bosses are ended before planning. This way the plan already sees
            // those instances as over and can start their next timers.
            await CheckMonstersAsync(gameContext, serverId, now).ConfigureAwait(false);

            var hosted = GetHostedBosses(engine.Configuration, serverId).ToList();

            // The actions run in the order the plan gives them. One that throws is logged and the
            // rest still run.
            foreach (var action in engine.Plan(hosted, serverId, now))
            {
                try
                {
                    switch (action.Kind)
                    {
                        case WorldBossActionKind.Soon:
                            // The minutes are rounded up and are never below 1. Example: 4.2
                            // minutes left gives "5", 0.3 gives "1", and a time already past also
                            // gives "1".
                            await AnnounceAsync(gameContext, action.Boss!, "soon", action.AtUtc,
                                new Dictionary<string, string>
                                {
                                    ["minutes"] = Math.Max(1, (int)Math.Ceiling((action.AtUtc - now).TotalMinutes)).ToString(CultureInfo.InvariantCulture),
                                }).ConfigureAwait(false);
                            break;

                        case WorldBossActionKind.Spawn:
                            await SpawnAsync(gameContext, action.Boss!).ConfigureAwait(false);
                            break;

                        case WorldBossActionKind.Despawn:
                            await DespawnAsync(gameContext, action.InstanceId!, action.Boss).ConfigureAwait(false);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    gameContext.LoggerFactory.CreateLogger<WorldBossesPlugIn>().LogError(
                        ex, "World bosses: {Action} of {Boss} failed.", action.Kind, action.Boss?.Id);
                }
            }

            // The weekly rankings are paid once, by the server with the
            // lowest id known here.
            if (serverId == Contexts.Keys.Min())
            {
                // Contexts holds at least this server, added earlier in this tick, so Min always
                // has a value here.
                await PayWeeksAsync(gameContext, now).ConfigureAwait(false);
            }

            // Runs on every tick, so fighters see their damage on the board at least every
            // TickInterval.
            await PushFightersAsync(now).ConfigureAwait(false);

            if (now >= _nextDeliveryUtc)
            {
                _nextDeliveryUtc = now + DeliveryInterval;

                // Only the players of this server are checked. Every server does the same on its
                // own tick.
                foreach (var player in await gameContext.GetPlayersAsync().ConfigureAwait(false))
                {
                    if (IsCounted(player)
                        && TryGetKeys(player, out var characterId, out _)
                        && engine.Owed(characterId).Count > 0)
                    {
                        // tellFullBag is false, so a player whose bag is full is not told about it
                        // again every minute.
                        await DeliverAndTellAsync(player, tellFullBag: false).ConfigureAwait(false);
                    }
                }
            }

            // One save covers everything this tick changed.
            Save();
        }
        catch (Exception ex)
        {
            gameContext.LoggerFactory.CreateLogger<WorldBossesPlugIn>().LogError(ex, "World bosses: the tick failed.");
        }
        finally
        {
            // Cleared in finally, so an exception never leaves the plug-in locked out of later
            // ticks.
            Interlocked.Exchange(ref _running, 0);
        }
    }

    /// <summary>
    /// The next call runs at once, unless a tick is already running.
    /// </summary>
    public void ForceStart() => _nextTickUtc = DateTime.UtcNow;

    // ---------------------------------------------------------------------------
    // Fights and kills – the listeners.
    // ---------------------------------------------------------------------------
    public void AttackableGotHit(IAttackable attackable, IAttacker attacker, HitInfo hitInfo)
    {
        // Only monsters registered by SpawnAsync have an instance id. Hits on any other monster
        // are ignored.
        if (attackable is not Monster monster || !Instances.TryGetValue(monster, out var instanceId))
        {
            return;
        }

        // The damage goes to the player who hit, to the owner of a surrogate, or to the player who
        // summoned the attacking monster.
        var player = attacker as Player
                     ?? (attacker as IPlayerSurrogate)?.Owner
                     ?? (attacker as Monster)?.SummonedBy;

        if (player == null || !IsCounted(player) || !TryGetKeys(player, out var characterId, out var login))
        {
            return;
        }

        // The name of the party master's selected character. It is null when the player has no
        // party or the master is not a Player.
        var party = (player.Party?.PartyMaster as Player)?.SelectedCharacter?.Name;

        // Only damage the engine accepted marks the player as a fighter who gets the board pushed
        // to them.
        if (GetEngine().RecordDamage(instanceId, characterId, player.SelectedCharacter.Name, login, party, hitInfo.TotalDamage))
        {
            _fighting[player] = DateTime.UtcNow;
        }
    }

    public async ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker killer)
    {
        if (killed is not Monster monster || !Instances.TryGetValue(monster, out var instanceId))
        {
            return;
        }

        // The same attacker rule as for hits. For any other killer, player is null.
        var player = killer as Player
                     ?? (killer as IPlayerSurrogate)?.Owner
                     ?? (killer as Monster)?.SummonedBy;

        // Without a player, any known context is used, and the last hit id and killer name are
        // both null. The character id is the Guid written as a string.
        await EndWithKillAsync(player?.GameContext ?? Contexts.Values.FirstOrDefault(), instanceId,
            player?.SelectedCharacter?.Id.ToString(), player?.SelectedCharacter?.Name).ConfigureAwait(false);
    }

    // ---------------------------------------------------------------------------
    // The weekly rankings – mini games and the castle siege winner.
    // ---------------------------------------------------------------------------
    public async ValueTask MiniGameEndedAsync(MiniGameContext miniGame, Player winner, IReadOnlyCollection<Player> finishers)
    {
        // Only these three mini games count. Any other type ends the method below.
        var category = miniGame.Definition.Type switch
        {
            MiniGameType.BloodCastle => (WeeklyCategory?)WeeklyCategory.BloodCastle,
            MiniGameType.DevilSquare => WeeklyCategory.DevilSquare,
            MiniGameType.ChaosCastle => WeeklyCategory.ChaosCastle,
            _ => null,
        };

        var engine = GetEngine();
        var configuration = category == null ? null : engine.Configuration.Ranking(category.Value);

        // The category needs an enabled ranking configuration. Without one, nothing is recorded.
        if (category == null || configuration is not { Enabled: true })
        {
            return;
        }

        var now = DateTime.UtcNow;

        // The winner is added because it may not be among the finishers. OfType drops a null
        // winner, and Distinct makes sure nobody is counted twice.
        foreach (var player in finishers.Append(winner).OfType<Player>().Distinct())
        {
            if (!IsCounted(player) || !TryGetKeys(player, out var characterId, out var login))
            {
                continue;
            }

            // Example: a finisher who also won gets PointsFinish plus PointsWin. A winner who is
            // not listed as a finisher gets only PointsWin.
            var points = (finishers.Contains(player) ? configuration.PointsFinish : 0)
                         + (player == winner ? configuration.PointsWin : 0);

            engine.AddPoints(category.Value, characterId, player.SelectedCharacter.Name, login, points, now);
        }

        Save();

        await ValueTask.CompletedTask.ConfigureAwait(false);
    }

    public async ValueTask CastleSiegeStateChangedAsync(IGameContext gameContext, CastleSiegeContext castleSiege,
        CastleSiegeState previousState)
    {
        // Acts only on the change out of the Finished state, and only when the siege data names an
        // owner guild.
        if (previousState != CastleSiegeState.Finished || castleSiege.SiegeData?.OwnerGuildId is not { } guildId)
        {
            return;
        }

        string? name = null;

        // A failed name lookup is only logged. The winner is still recorded below, with a null
        // name.
        try
        {
            using var context = gameContext.PersistenceContextProvider.CreateNewGuildContext();

            (await context.GetPersistentGuildNamesAsync([guildId]).ConfigureAwait(false)).TryGetValue(guildId, out name);
        }
        catch (Exception ex)
        {
            gameContext.LoggerFactory.CreateLogger<WorldBossesPlugIn>().LogWarning(ex, "World bosses: the name of the castle siege winner wasn't read.");
        }

        GetEngine().SetCastleSiegeWinner(guildId, name, DateTime.UtcNow);

        Save();
    }

    /// <summary>
    /// Anything waiting for a player is given as soon as they are actually in
    /// the world, instead of waiting for the next pass over everyone.
    /// </summary>
    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only the step from character selection into the world counts, and only for counted
        // players.
        if (currentState != PlayerState.EnteredWorld || previousState != PlayerState.CharacterSelection || !IsCounted(player))
        {
            return ValueTask.CompletedTask;
        }

        // Delivery runs in the background so the state change returns at once. Nobody awaits the
        // task, so its errors are logged here.
        _ = Task.Run(async () =>
        {
            try
            {
                await DeliverAndTellAsync(player, tellFullBag: false).ConfigureAwait(false);
                Save();
            }
            catch (Exception ex)
            {
                player.Logger.LogWarning(ex, "World bosses: the waiting rewards of {Player} weren't given.", player);
            }
        });

        return ValueTask.CompletedTask;
    }

    // ---------------------------------------------------------------------------
    // Spawning, keeping account of the hardware and answering.
    // ---------------------------------------------------------------------------
    private IEnumerable<WorldBossDefinition> GetHostedBosses(WorldBossesConfiguration configuration, byte serverId) =>
        configuration.EnabledBosses().Where(boss => HostOf(boss) == serverId);

    /// <summary>
    /// The server a boss runs on – the one configured for it, or, when none
    /// is, the lowest server known here.
    /// </summary>
    private byte HostOf(WorldBossDefinition boss)
    {
        // A negative GameServerId means no server is configured. A value of 0 or more is used
        // directly as the server id.
        if (boss.GameServerId < 0)
        {
            // None configured: the lowest server known here.
            return Contexts.IsEmpty ? (byte)0 : Contexts.Keys.Min();
        }

        return (byte)boss.GameServerId;
    }



    /// <summary>
    /// Learns whether a boss has been killed or has been lost, so the
    /// next clock can start.
    /// </summary>
    private async ValueTask CheckMonstersAsync(IGameContext gameContext, byte serverId, DateTime now)
    {
        // Looks only at the live bosses of this server, since Monsters only has monsters spawned
        // in this process.
        var engine = GetEngine();
        var logger = gameContext.LoggerFactory.CreateLogger<WorldBossesPlugIn>();

        foreach (var alive in engine.AllAlive().Where(a => a.ServerId == serverId))
        {
            // Locked against spawning and despawning, so the monitor never sees
            // a boss whose instance has just been taken down and flags it as lost.
            await SpawnLock.WaitAsync().ConfigureAwait(false);

            Monster? monster;

            try
            {
                // The engine lists the boss as alive but no monster exists for it. It is ended as
                // an escape, with false where DespawnAsync passes true.
                if (!Monsters.TryGetValue(alive.InstanceId, out monster))
                {
                    engine.Escape(alive.InstanceId, now, false);

                    logger.LogInformation("World bosses: {Instance} was lost (the server restarted).", alive.InstanceId);

                    // Leaves through finally, so the lock is released on this path too.
                    continue;
                }
            }
            finally
            {
                SpawnLock.Release();
            }

            // A dead monster still listed as alive is ended as a kill here. It has no last-hit
            // character, only the killer name taken from its last death.
            if (!monster.IsAlive && monster.LastDeath is { } death)
            {
                await EndWithKillAsync(gameContext, alive.InstanceId, null, death.KillerName).ConfigureAwait(false);
            }
        }
    }

    private async ValueTask<WorldBossAliveState?> SpawnAsync(IGameContext gameContext, WorldBossDefinition boss)
    {
        var logger = gameContext.LoggerFactory.CreateLogger<WorldBossesPlugIn>();

        // The boss's monster number is looked up in this server's configuration.
        var definition = gameContext.Configuration.Monsters
            .FirstOrDefault(m => m.Number == boss.MonsterNumber);

        if (definition == null)
        {
            logger.LogWarning("World bosses: the monster {Number} of {Boss} doesn't exist.", boss.MonsterNumber, boss.Id);

            return null;
        }

        var map = await gameContext.GetMapAsync((ushort)boss.MapNumber).ConfigureAwait(false);

        if (map == null)
        {
            logger.LogWarning("World bosses: the map {Map} of {Boss} doesn't exist.", boss.MapNumber, boss.Id);

            return null;
        }

        // PickSpot returns null only when the terrain has no random walkable coordinate.
        var spot = PickSpot(map, boss);

        if (spot == null)
        {
            logger.LogWarning("World bosses: no free spot for {Boss} on map {Map}.", boss.Id, boss.MapNumber);

            return null;
        }

        // The same instrument a spawn area uses: a script does the same when
        // it summons a monster, so this is how such monsters exist in the game.
        var spawnArea = new MonsterSpawnArea
        {
            GameMap = map.Definition,
            MonsterDefinition = definition,
            SpawnTrigger = SpawnTrigger.OnceAtEventStart,
            Quantity = 1,
            X1 = spot.Value.X,
            X2 = spot.Value.X,
            Y1 = spot.Value.Y,
            Y2 = spot.Value.Y,
        };

        // The spawn area has a single point, so the monster appears exactly at the chosen spot.
        var monster = new Monster(
            spawnArea, definition, map, gameContext.DropGenerator,
            new BasicMonsterIntelligence(), gameContext.PlugInManager,
            gameContext.PathFinderPool);

        // Initialized before it is added, so its attributes, including maximum health, are there
        // when it is registered.
        monster.Initialize();

        // Adding, registering and filling both maps happen under the lock. This way
        // CheckMonstersAsync never sees an engine instance without its monster.
        await SpawnLock.WaitAsync().ConfigureAwait(false);

        WorldBossAliveState alive;

        try
        {
            await map.AddAsync(monster).ConfigureAwait(false);

            monster.OnSpawn();

            // The engine records the server, the spot, the full health and the spawn time, and
            // returns the new instance with its id.
            alive = GetEngine().RegisterSpawn(boss, ServerIdOf(gameContext), spot.Value.X, spot.Value.Y,
                (long)monster.Attributes[Stats.MaximumHealth], DateTime.UtcNow);

            Monsters[alive.InstanceId] = monster;
            Instances[monster] = alive.InstanceId;
        }
        finally
        {
            SpawnLock.Release();
        }

        logger.LogInformation("World bosses: {Boss} appeared on map {Map} at {X}, {Y} ({Instance}).",
            boss.Id, boss.MapNumber, spot.Value.X, spot.Value.Y, alive.InstanceId);

        // Announced after the lock is released. The minutes are the despawn time, and never below
        // 1.
        await AnnounceAsync(gameContext, boss, "spawn", alive.SpawnedAtUtc, new Dictionary<string, string>
        {
            ["x"] = spot.Value.X.ToString(CultureInfo.InvariantCulture),
            ["y"] = spot.Value.Y.ToString(CultureInfo.InvariantCulture),
            ["minutes"] = Math.Max(1, boss.DespawnMinutes).ToString(CultureInfo.InvariantCulture),
        }).ConfigureAwait(false);

        return alive;
    }

    private async ValueTask DespawnAsync(IGameContext gameContext, string instanceId, WorldBossDefinition? boss)
    {
        // Removes the mapping. The monster is only taken off its map and disposed when it has not
        // been disposed already.
        if (Monsters.TryRemove(instanceId, out var monster))
        {
            Instances.TryRemove(monster, out _);

            if (!monster.IsDisposed)
            {
                await monster.CurrentMap.RemoveAsync(monster).ConfigureAwait(false);

                monster.Dispose();
            }
        }

        // The escape is only announced when the engine returns a record and the boss definition is
        // known.
        if (GetEngine().Escape(instanceId, DateTime.UtcNow, true) is { } record && boss != null)
        {
            await AnnounceAsync(gameContext, boss, "escape", record.EndedAtUtc).ConfigureAwait(false);
        }
    }

    private async ValueTask EndWithKillAsync(IGameContext? gameContext, string instanceId,
        string? lastHitCharacterId, string? killerName)
    {
        // Only the mapping is removed. The dead monster is not taken off its map here.
        if (Monsters.TryRemove(instanceId, out var monster))
        {
            Instances.TryRemove(monster, out _);
        }

        var engine = GetEngine();

        // When the engine gives no outcome, nothing is announced, passed on or paid.
        if (engine.Kill(instanceId, lastHitCharacterId, DateTime.UtcNow) is not { } outcome)
        {
            return;
        }

        var record = outcome.Record;

        // A null context from the caller is replaced by any known context, and that may still be
        // null.
        gameContext ??= Contexts.Values.FirstOrDefault();

        gameContext?.LoggerFactory.CreateLogger<WorldBossesPlugIn>()
            .LogInformation("World bosses: {Instance} was killed; {Count} players did damage.",
                instanceId, record.Lines.Count);

        if (engine.Boss(record.BossId) is { } boss && gameContext != null)
        {
            // The killer shown is the record's last hit, then the name passed in, then "-". The
            // top entry is the name on the record's first line.
            await AnnounceAsync(gameContext, boss, "kill", record.EndedAtUtc, new Dictionary<string, string>
            {
                ["killer"] = record.LastHit ?? killerName ?? "-",
                ["top"] = record.Lines.FirstOrDefault()?.Name ?? "-",
            }).ConfigureAwait(false);
        }

        // The community post about the kill is left to that plug-in.
        if (gameContext != null)
        {
            // Each plug-in below is called in its own try, so one failure is only logged and the
            // others, and the payout, still run.
            var community = CommunityPlugIn.Get(gameContext);

            if (community != null)
            {
                try
                {
                    await community.WorldBossKilledAsync(gameContext, record).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    gameContext.LoggerFactory.CreateLogger<WorldBossesPlugIn>()
                        .LogWarning(ex, "World bosses: the community post of the kill wasn't made.");
                }
            }
        }

        // The top races' boss-hunt points of the kill.
        if (gameContext != null)
        {
            var topRaces = TopRacesPlugIn.Get(gameContext);

            if (topRaces != null)
            {
                try
                {
                    await topRaces.WorldBossKilledAsync(gameContext, record).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    gameContext.LoggerFactory.CreateLogger<WorldBossesPlugIn>()
                        .LogWarning(ex, "World bosses: the top races' boss-hunt points of the kill weren't counted.");
                }
            }
        }

        await SeasonPlanPlugIn.NotifyBossKilledAsync(gameContext, record.BossId).ConfigureAwait(false);

        // The guild experience of the kill.
        if (gameContext != null)
        {
            var guilds = GuildsPlugIn.Get(gameContext);

            if (guilds != null)
            {
                try
                {
                    await guilds.WorldBossKilledAsync(gameContext, record).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    gameContext.LoggerFactory.CreateLogger<WorldBossesPlugIn>()
                        .LogWarning(ex, "World bosses: the guild experience of the kill wasn't added.");
                }
            }
        }

        // Whoever is online is paid now; the others get their coins now and
        // the rest when they next log in.
        foreach (var characterId in outcome.Rewards.Keys)
        {
            // Looks for the character among the counted players on every known server.
            var target = await FindPlayerAsync(characterId).ConfigureAwait(false);

            if (target != null)
            {
                await DeliverAndTellAsync(target, tellFullBag: true).ConfigureAwait(false);
            }
            else if (gameContext != null)
            {
                // An offline character only gets the coins now. Zen and items wait in the store.
                await GrantCoinsOnlyAsync(gameContext, characterId).ConfigureAwait(false);
            }
        }

        // Saves the ended instance and the changes to what is owed.
        Save();
    }

    /// <summary>
    /// Pays the coins owed to a character that is not online; items and zen
    /// wait for their next login.
    /// </summary>
    private async ValueTask GrantCoinsOnlyAsync(IGameContext gameContext, string characterId)
    {
        var engine = GetEngine();
        // Every owed reward is taken out, and only the ones in keep are handed back at the end.
        var owed = engine.TakeOwed(characterId);
        var keep = new List<WorldBossOwedReward>();

        foreach (var reward in owed)
        {
            try
            {
                // CoinsGiven stops coins from being paid twice when a reward is tried again.
                if (!reward.CoinsGiven && reward.Reward.Coins > 0)
                {
                    await MissionCoinGranter.GrantRewardAsync(gameContext,
                        new CoinGrant(reward.Login, reward.Reward.CoinType, reward.Reward.Coins, reward.Reason, reward.Reference),
                        GrantedBy).ConfigureAwait(false);

                    // Set before the reward is kept for its goods. Example: 50 coins and one item
                    // pays the 50 now, and the next login gives only the item.
                    reward.CoinsGiven = true;
                }
            }
            catch (Exception ex)
            {
                gameContext.LoggerFactory.CreateLogger<WorldBossesPlugIn>()
                    .LogWarning(ex, "World bosses: the coins of the reward {Reference} weren't paid; it waits.", reward.Reference);

                // The coins failed, so the whole reward waits, still unpaid.
                keep.Add(reward);

                continue;
            }

            // A reward with only coins is dropped once they are paid. One that also has zen or
            // items is kept.
            if (reward.Reward.Zen > 0 || reward.Reward.Items.Any(i => i.Count > 0))
            {
                // Items cannot be taken without the character's own data, so
                // they wait for their next login rather than not happening.
                keep.Add(reward);
            }
        }

        engine.ReturnOwed(characterId, keep);
    }

    private async ValueTask<(int Given, int KeptForBags)> DeliverAsync(Player player)
    {
        if (!TryGetKeys(player, out var characterId, out _))
        {
            return (0, 0);
        }

        var engine = GetEngine();
        // Taken out while delivery runs, and everything not given is handed back afterwards.
        var owed = engine.TakeOwed(characterId);
        var keep = new List<WorldBossOwedReward>();
        var given = 0;

        foreach (var reward in owed)
        {
            try
            {
                if (!reward.CoinsGiven && reward.Reward.Coins > 0)
                {
                    await MissionCoinGranter.GrantRewardAsync(player.GameContext,
                        new CoinGrant(reward.Login, reward.Reward.CoinType, reward.Reward.Coins, reward.Reason, reward.Reference),
                        GrantedBy).ConfigureAwait(false);

                    reward.CoinsGiven = true;
                }

                // A reward whose item entries all have a count of 0 and that has no zen counts as
                // given once its coins are paid.
                var hasGoods = reward.Reward.Zen > 0 || reward.Reward.Items.Any(i => i.Count > 0);

                // GiveGoodsAsync gives all or nothing. When the goods fail, the reward stays kept
                // with CoinsGiven set.
                if (!hasGoods || await GiveGoodsAsync(player, reward.Reward).ConfigureAwait(false))
                {
                    given++;

                    player.Logger.LogInformation("World bosses: {Player} got the reward {Reference}.", player, reward.Reference);
                }
                else
                {
                    // The bag was full; it waits for room.
                    keep.Add(reward);
                }
            }
            catch (Exception ex)
            {
                player.Logger.LogWarning(ex, "World bosses: the reward {Reference} of {Player} wasn't given; it waits.", reward.Reference, player);

                keep.Add(reward);
            }
        }

        engine.ReturnOwed(characterId, keep);

        // Returns how many rewards were given and how many were handed back.
        return (given, keep.Count);
    }

    private async ValueTask DeliverAndTellAsync(Player player, bool tellFullBag)
    {
        var (given, keptForBags) = await DeliverAsync(player).ConfigureAwait(false);

        // The player is told when something was given, or when something was kept and tellFullBag
        // asks for it.
        if (given > 0 || (keptForBags > 0 && tellFullBag))
        {
            await SendStateAsync(player, requested: false, new WorldBossBoardEvent(
                "reward", keptForBags > 0 ? "BagFull" : "Ok",
                null, null, null, given, false)).ConfigureAwait(false);
        }
    }

    private static async ValueTask<bool> GiveGoodsAsync(Player player, MissionReward reward)
    {
        // A player without an inventory gets nothing, and the reward waits.
        if (player.Inventory is not { } inventory)
        {
            return false;
        }

        // The items already placed, so they can be taken back when a later one fails.
        var added = new List<Item>();

        foreach (var entry in reward.Items.Where(i => i.Count > 0))
        {
            // An item definition that does not exist is skipped with a warning, and the rest of
            // the reward is still given.
            var definition = player.GameContext.Configuration.Items
                .FirstOrDefault(d => d.Group == entry.Group && d.Number == entry.Number);

            if (definition == null)
            {
                player.Logger.LogWarning("World bosses: the reward item {Group} {Number} doesn't exist; it's left out.",
                    entry.Group, entry.Number);

                continue;
            }

            for (var i = 0; i < entry.Count; i++)
            {
                var item = player.PersistenceContext.CreateNew<Item>();

                item.Definition = definition;
                // The level is capped at the item's maximum level.
                item.Level = Math.Min(entry.Level, definition.MaximumItemLevel);
                item.Durability = item.GetMaximumDurabilityOfOnePiece();

                if (!await inventory.AddItemAsync(item).ConfigureAwait(false))
                {
                    // The item that did not fit is deleted from persistence. Every item placed
                    // before it is removed and deleted too.
                    await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);

                    // It does not all fit: what went in is taken back, so the
                    // reward can be paid in full the next time it is tried.
                    foreach (var back in added)
                    {
                        await inventory.RemoveItemAsync(back).ConfigureAwait(false);
                        await player.PersistenceContext.DeleteAsync(back).ConfigureAwait(false);
                    }

                    return false;
                }

                added.Add(item);
            }
        }

        // When the zen cannot be added, the items are rolled back in the same way.
        if (reward.Zen > 0 && !player.TryAddMoney(reward.Zen))
        {
            foreach (var back in added)
            {
                await inventory.RemoveItemAsync(back).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(back).ConfigureAwait(false);
            }

            return false;
        }

        // The views are only told once every item and the zen are in.
        foreach (var item in added)
        {
            await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);
        }

        if (reward.Zen > 0)
        {
            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
        }

        return true;
    }

    private static async ValueTask<Player?> FindPlayerAsync(string characterId)
    {
        foreach (var gameContext in Contexts.Values)
        {
            // The first counted player whose selected character has this id, with servers checked
            // in the order Contexts gives them.
            var player = (await gameContext.GetPlayersAsync().ConfigureAwait(false)).FirstOrDefault(p =>
                p.SelectedCharacter?.Id.ToString() == characterId && IsCounted(p));

            if (player != null)
            {
                return player;
            }
        }

        return null;
    }

    /// <summary>
    /// Runs an action on every player of every server known here.
    /// </summary>
    private static async ValueTask ForEachPlayerAsync(Func<Player, Task> action)
    {
        // The players of each known server are visited one server after another.
        foreach (var gameContext in Contexts.Values.Distinct())
        {
            await gameContext.ForEachPlayerAsync(action).ConfigureAwait(false);
        }
    }

    private async ValueTask AnnounceAsync(IGameContext gameContext, WorldBossDefinition boss,
        string phase, DateTime atUtc, Dictionary<string, string>? values = null)
    {
        var configuration = GetEngine().Configuration;

        // Picks the texts for the phase. Any other phase, "escape" among them, uses the escape
        // texts.
        var (en, vi) = phase switch
        {
            "soon" => (boss.SoonTextEn, boss.SoonTextVi),
            "spawn" => (boss.SpawnTextEn, boss.SpawnTextVi),
            "kill" => (boss.KillTextEn, boss.KillTextVi),
            _ => (boss.EscapeTextEn, boss.EscapeTextVi),
        };

        var englishCulture = CultureInfo.GetCultureInfo("en");
        var vietnameseCulture = CultureInfo.GetCultureInfo("vi");
        var setEn = en;
        var setVi = vi;

        // Fills in the boss name, the map name in that language, and the values.
        var textEn = WorldBossEngine.Fill(setEn, boss.NameEn, MapName(gameContext, boss.MapNumber, englishCulture), values);
        // A blank Vietnamese text or name falls back to the English one.
        var textVi = WorldBossEngine.Fill(string.IsNullOrWhiteSpace(setVi) ? setEn : setVi,
            string.IsNullOrWhiteSpace(boss.NameVi) ? boss.NameEn : boss.NameVi,
            MapName(gameContext, boss.MapNumber, vietnameseCulture), values);

        // The announcement is stored with the current time. atUtc is used only in the Discord
        // event.
        GetEngine().AddAnnouncement(new WorldBossAnnouncement
        {
            AtUtc = DateTime.UtcNow,
            BossId = boss.Id,
            Phase = phase,
            TextEn = textEn,
            TextVi = textVi,
        });

        // The board event carries both texts. Its last argument tells whether the message is also
        // shown in game.
        var boardEvent = new WorldBossBoardEvent(phase, null, boss.Id, textEn, textVi, 0, configuration.AnnounceInGame);

        // On every server, whichever server the boss is on.
        await ForEachPlayerAsync(async player =>
        {
            try
            {
                // Only players with a selected character get the golden center message, and only
                // when in-game announcements are on.
                if (configuration.AnnounceInGame && player.SelectedCharacter != null)
                {
                    // Players whose culture language is "vi" get the Vietnamese text, everyone
                    // else the English one.
                    var text = IsVietnamese(player) ? textVi : textEn;

                    await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(
                        p => p.ShowMessageAsync(text, MessageType.GoldenCenter)).ConfigureAwait(false);
                }

                await SendStateAsync(player, requested: false, boardEvent).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // A failure for one player is logged at debug level, and the other players still
                // get the announcement.
                player.Logger.LogDebug(ex, "World bosses: the announcement wasn't shown.");
            }
        }).ConfigureAwait(false);

        // Posted only when the context is a game server context, since the event takes the server
        // id.
        if (configuration.AnnounceOnDiscord
            && gameContext is IGameServerContext serverContext)
        {
            try
            {
                await serverContext.EventPublisher.GameEventAsync(new WorldBossAnnouncedEvent(
                    serverContext.Id, DateTime.UtcNow, phase, boss.NameEn,
                    string.IsNullOrWhiteSpace(boss.NameVi) ? boss.NameEn : boss.NameVi,
                    textEn, textVi, atUtc)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                gameContext.LoggerFactory.CreateLogger<WorldBossesPlugIn>()
                    .LogWarning(ex, "World bosses: the Discord post failed.");
            }
        }
    }

    private async ValueTask PushFightersAsync(DateTime now)
    {
        // Walks a copy, so entries can be removed during the loop.
        foreach (var (player, lastHit) in _fighting.ToList())
        {
            // Example: a last hit 70 seconds ago is more than one minute old, so the entry is
            // dropped without a send.
            if (now - lastHit > TimeSpan.FromMinutes(1) || PlayerState.IsDisconnectedOrFinished(player.PlayerState.CurrentState))
            {
                _fighting.TryRemove(player, out _);

                continue;
            }

            try
            {
                await SendStateAsync(player, requested: false).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                player.Logger.LogDebug(ex, "World bosses: the state wasn't sent.");
            }
        }
    }

    /// <summary>
    /// Pays for the weeks that have ended – against the archive that was
    /// frozen at the week end, not against whoever is ranked now.
    /// </summary>
    private async ValueTask PayWeeksAsync(IGameContext gameContext, DateTime now)
    {
        var engine = GetEngine();
        var logger = gameContext.LoggerFactory.CreateLogger<WorldBossesPlugIn>();

        // Every finished week the engine gives back as unpaid is paid, based on the ranking frozen
        // for it.
        foreach (var week in engine.TakeUnpaidWeeks(now))
        {
            // Each grant the engine derives from the week's archive is paid in turn.
            foreach (var grant in WorldBossEngine.RankingGrants(week))
            {
                await MissionCoinGranter.GrantRewardAsync(gameContext, grant, GrantedBy).ConfigureAwait(false);
            }

            var siege = engine.Configuration.CastleSiege;

            // Castle siege pay needs the feature enabled, a winning guild for the week, and some
            // coins to give.
            if (siege.Enabled && week.CastleSiegeGuildId is { } guildId
                && (siege.CoinsPerMember > 0 || siege.GuildMasterBonus > 0))
            {
                try
                {
                    // The members who were paid are stored on the week.
                    week.CastleSiegeMembers = await PayCastleSiegeAsync(gameContext, week.Week, guildId, siege).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "World bosses: the castle siege coins of the week {Week} weren't paid yet.", week.Week);

                    // The week is not marked paid, and the rest of the weeks still run.
                    continue;
                }
            }

            engine.MarkPaid(week);

            logger.LogInformation("World bosses: the weekly rankings of the week of {Week} were paid.", week.Week);
        }
    }

    /// <summary>
    /// Pays every member of the castle siege winner's guild, by the login of
    /// each character, with a bonus for the guild master.
    /// </summary>
    private async ValueTask<List<WeeklyWinner>> PayCastleSiegeAsync(IGameContext gameContext, string week, Guid guildId, CastleSiegeWeeklyConfiguration siege)
    {
        IReadOnlyDictionary<Guid, string> members;
        string? master;

        // Member and guild master names are read from a single guild context that is disposed at
        // once.
        using (var guilds = gameContext.PersistenceContextProvider.CreateNewGuildContext())
        {
            members = await guilds.GetMemberNamesAsync(guildId).ConfigureAwait(false);
            (await guilds.GetGuildMasterNamesAsync().ConfigureAwait(false)).TryGetValue(guildId, out master);
        }

        var paid = new List<WeeklyWinner>();

        foreach (var (memberId, name) in members)
        {
            string? login;

            // A new player context is opened for each member to look up the account login by
            // character name.
            using (var players = gameContext.PersistenceContextProvider.CreateNewPlayerContext(gameContext.Configuration))
            {
                login = (await players.GetAccountByCharacterNameAsync(name).ConfigureAwait(false))?.LoginName;
            }

            // Example: with CoinsPerMember 10 and GuildMasterBonus 5, the master gets 15 and every
            // other member 10.
            var coins = siege.CoinsPerMember + (string.Equals(name, master, StringComparison.Ordinal) ? siege.GuildMasterBonus : 0);

            // Members without an account, or with no coins to get, are skipped and are not ranked.
            if (login == null || coins <= 0)
            {
                continue;
            }

            // The reference holds the week and the member id, one for each member each week.
            await MissionCoinGranter.GrantRewardAsync(gameContext, new CoinGrant(login, siege.CoinType, coins,
                $"Castle siege winners, week of {week} ({name})", $"renvolor-week:{week}:CastleSiege:{memberId}"), GrantedBy).ConfigureAwait(false);

            // Ranks go by the order of payment and start at 1.
            paid.Add(new WeeklyWinner { Rank = paid.Count + 1, CharacterId = memberId.ToString(), Name = name, Login = login, Coins = coins, CoinType = siege.CoinType });
        }

        return paid;
    }

    private void Save()
    {
        var store = GetEngine().Store;

        // Saving holds the store's own lock, so two saves never run at once.
        lock (store.Lock)
        {
            store.SaveIfChanged();
        }
    }

    /// <summary>
    /// Any context that is not a game server context counts as server 0.
    /// </summary>
    private static byte ServerIdOf(IGameContext context) =>
        context is IGameServerContext server ? server.Id : (byte)0;

    /// <summary>A bot, an offline or a template player is not a participant.</summary>
    private static bool IsCounted(Player player) =>
        player is not OfflinePlayer
        && player.Account is { IsBot: false } account
        && !player.IsTemplatePlayer
        && player.SelectedCharacter != null;

    private static bool TryGetKeys(Player player, out string characterId, out string login)
    {
        characterId = player.SelectedCharacter?.Id.ToString() ?? string.Empty;
        login = player.Account?.LoginName ?? string.Empty;

        // True only with a non-empty login and a selected character whose id is not the empty
        // Guid.
        return characterId.Length > 0 && login.Length > 0 && player.SelectedCharacter!.Id != Guid.Empty;
    }

    private static bool IsVietnamese(Player player) => player.Culture.TwoLetterISOLanguageName == "vi";

    /// <summary>
    /// Uses the map's name in the culture, then its neutral name, then the map number.
    /// </summary>
    private static string MapName(IGameContext context, short map, CultureInfo culture) =>
        context.Configuration.Maps.FirstOrDefault(m => m.Number == map)?.Name.GetTranslation(culture)
        ?? context.Configuration.Maps.FirstOrDefault(m => m.Number == map)?.Name.ValueInNeutralLanguage
        ?? map.ToString(CultureInfo.InvariantCulture);

    private static List<(byte X, byte Y)> ParseSpots(string text)
    {
        var spots = new List<(byte X, byte Y)>();

        // Spots are separated by ';' or a line break. Empty entries are dropped and spaces around
        // each entry are trimmed.
        foreach (var part in (text ?? string.Empty).Split([';', '\n'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var pair = part.Split([',', ' '], StringSplitOptions.RemoveEmptyEntries);

            // Only a pair of two byte numbers counts. Example: "10,20; 30 40; 300,5" gives (10,20)
            // and (30,40).
            if (pair.Length == 2
                && byte.TryParse(pair[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var x)
                && byte.TryParse(pair[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var y))
            {
                spots.Add((x, y));
            }
        }

        return spots;
    }

    private static Pathfinding.Point? PickSpot(GameMap map, WorldBossDefinition boss)
    {
        var configured = ParseSpots(boss.SpawnSpots);

        if (configured.Count > 0)
        {
            // A configured spot is picked at random and is not checked against the terrain.
            var (x, y) = configured[Random.Shared.Next(configured.Count)];

            return new Pathfinding.Point(x, y);
        }

        var terrain = map.Terrain;
        // The corners may be given in either order.
        var minX = Math.Min(boss.AreaX1, boss.AreaX2);
        var maxX = Math.Max(boss.AreaX1, boss.AreaX2);
        var minY = Math.Min(boss.AreaY1, boss.AreaY2);
        var maxY = Math.Max(boss.AreaY1, boss.AreaY2);

        // Tries up to 400 random points in the area, looking for one that is walkable and not in a
        // safe zone.
        for (var i = 0; i < 400; i++)
        {
            var x = Random.Shared.Next(minX, maxX + 1);
            var y = Random.Shared.Next(minY, maxY + 1);

            if (terrain.WalkMap[x, y] && !terrain.SafezoneMap[x, y])
            {
                return new Pathfinding.Point((byte)x, (byte)y);
            }
        }

        // When every try fails, falls back to any walkable coordinate the terrain gives.
        return terrain.RandomWalkableCoordinate;
    }
}
