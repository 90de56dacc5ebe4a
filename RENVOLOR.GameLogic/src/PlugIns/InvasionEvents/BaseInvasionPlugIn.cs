using System.Collections.Concurrent;
using System.Globalization;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// The base of the invasions: at each time of the timetable the invasion is announced on its maps, its monsters
/// spawn after the pre-start delay, and they are removed again when the task duration is over.
/// </summary>
/// <typeparam name="TConfiguration">The type of the configuration.</typeparam>
public abstract class BaseInvasionPlugIn<TConfiguration> : IPeriodicTaskPlugIn, ISupportCustomConfiguration<TConfiguration>, IScheduledPlugIn
    where TConfiguration : PeriodicInvasionConfiguration
{
    /// <summary>
    /// A time of the timetable starts a run if the periodic task sees it within this tolerance.
    /// </summary>
    private static readonly TimeSpan StartTolerance = TimeSpan.FromMinutes(1);

    private readonly ConcurrentDictionary<IGameContext, InvasionGameServerState> states = new();

    private volatile bool forceStart;

    /// <inheritdoc />
    public TConfiguration? Configuration { get; set; }

    /// <summary>
    /// Gets the number of the monster which is named in the announcement.
    /// </summary>
    protected virtual ushort? AnnouncedMonsterId => null;

    /// <summary>
    /// Gets the type of the map event which the invasion shows, if any.
    /// </summary>
    protected virtual MapEventType? EventType => null;

    /// <summary>
    /// Gets the maps on whose players the announcements are shown; empty for all players.
    /// </summary>
    protected virtual IReadOnlyList<ushort> EventDisplayMapIds => [];

    /// <summary>
    /// Gets the configuration in effect: the stored one, else the default configuration of the plug-in.
    /// </summary>
    protected TConfiguration? EffectiveConfiguration =>
        this.Configuration ?? (this as ISupportDefaultCustomConfiguration)?.CreateDefaultConfig() as TConfiguration;

    /// <inheritdoc />
    public void ForceStart()
    {
        this.forceStart = true;
    }

    /// <inheritdoc />
    public DateTime? GetNextStartUtc(DateTime utcNow, TimeZoneInfo serverTimeZone)
    {
        return this.EffectiveConfiguration?.GetNextStartUtc(utcNow, serverTimeZone);
    }

    /// <inheritdoc />
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        if (this.EffectiveConfiguration is not { } configuration
            || (gameContext is IGameServerContext serverContext && !configuration.IsEnabledOnServer(serverContext.Id)))
        {
            return;
        }

        var state = this.states.GetOrAdd(gameContext, context => new InvasionGameServerState(context));
        var now = DateTime.UtcNow;
        switch (state.State)
        {
            case PeriodicTaskState.NotStarted:
                if (this.IsDue(configuration, state, now, gameContext.ServerTimeZone))
                {
                    this.forceStart = false;
                    await this.PrepareAsync(state, configuration).ConfigureAwait(false);
                    state.PreparedAtUtc = now;
                    state.State = PeriodicTaskState.Prepared;
                }

                break;
            case PeriodicTaskState.Prepared:
                if (now - state.PreparedAtUtc >= configuration.PreStartMessageDelay)
                {
                    state.StartedAtUtc = now;
                    state.State = PeriodicTaskState.Started;
                    await this.SpawnMobsOnMapsAsync(state).ConfigureAwait(false);
                    if (gameContext.PlugInManager.GetPlugInPoint<IInvasionStartedPlugIn>() is { } started)
                    {
                        await started.InvasionStartedAsync(gameContext, this, await GetMapDefinitionsAsync(state).ConfigureAwait(false)).ConfigureAwait(false);
                    }
                }

                break;
            case PeriodicTaskState.Started:
                if (now - state.StartedAtUtc >= configuration.TaskDuration)
                {
                    await this.OnFinishedAsync(state).ConfigureAwait(false);
                    state.State = PeriodicTaskState.NotStarted;
                }

                break;
        }
    }

    /// <summary>
    /// Gets the definition of a monster of the invasion.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <param name="monsterId">The number of the monster.</param>
    /// <returns>The definition, or <c>null</c> if the configuration has no such monster.</returns>
    protected virtual MonsterDefinition? ResolveMonsterDefinition(IGameContext gameContext, ushort monsterId) =>
        gameContext.Configuration.Monsters.FirstOrDefault(m => m.Number == monsterId);

    /// <summary>
    /// Spawns the monsters of the invasion on the announced maps: a monster which spawns on all maps on each of its
    /// maps, else on one of its maps which was announced.
    /// </summary>
    /// <param name="state">The state of the run.</param>
    /// <returns>The task.</returns>
    protected virtual async ValueTask SpawnMobsOnMapsAsync(InvasionGameServerState state)
    {
        var context = state.Context;
        foreach (var mob in this.GetMobs(state))
        {
            var candidates = mob.MapIds.Where(state.AnnouncedMapIds.Contains).ToList();
            var mapIds = mob.IsSpawnOnAllMaps && !(this.EffectiveConfiguration?.ForceSingleMap ?? false)
                ? candidates
                : candidates.Count > 0 ? [candidates[Rand.NextInt(0, candidates.Count)]] : [];
            if (this.ResolveMonsterDefinition(context, mob.MonsterId) is not { } definition)
            {
                context.LoggerFactory.CreateLogger(this.GetType()).LogWarning("Invasion monster {Monster} is not defined.", mob.MonsterId);
                continue;
            }

            foreach (var mapId in mapIds)
            {
                if (await context.GetMapAsync(mapId).ConfigureAwait(false) is not { } map)
                {
                    continue;
                }

                for (var i = 0; i < mob.Count; i++)
                {
                    if (map.Terrain.RandomWalkableCoordinate is not { } point)
                    {
                        break;
                    }

                    var area = new MonsterSpawnArea
                    {
                        GameMap = map.Definition,
                        MonsterDefinition = definition,
                        SpawnTrigger = SpawnTrigger.OnceAtEventStart,
                        Quantity = 1,
                        X1 = point.X,
                        X2 = point.X,
                        Y1 = point.Y,
                        Y2 = point.Y,
                    };
                    var monster = new Monster(area, definition, map, context.DropGenerator, new BasicMonsterIntelligence(), context.PlugInManager, context.PathFinderPool);
                    monster.Initialize();
                    await map.AddAsync(monster).ConfigureAwait(false);
                    monster.OnSpawn();
                    state.SpawnedMonsters.Add(monster);
                }
            }
        }
    }

    /// <summary>
    /// Ends the run: removes the spawned monsters and shows the end message.
    /// </summary>
    /// <param name="state">The state of the run.</param>
    /// <returns>The task.</returns>
    protected virtual async ValueTask OnFinishedAsync(InvasionGameServerState state)
    {
        foreach (var monster in state.SpawnedMonsters)
        {
            await monster.DisposeAsync().ConfigureAwait(false);
        }

        state.SpawnedMonsters.Clear();
        if (this.EffectiveConfiguration?.EndMessage is { Length: > 0 } endMessage)
        {
            await this.ShowMessageAsync(state, this.FormatMessage(state, endMessage)).ConfigureAwait(false);
        }

        if (state.Context.PlugInManager.GetPlugInPoint<IInvasionEndedPlugIn>() is { } ended)
        {
            await ended.InvasionEndedAsync(state.Context, this, await GetMapDefinitionsAsync(state).ConfigureAwait(false)).ConfigureAwait(false);
        }
    }


    private static async ValueTask<IReadOnlyCollection<GameMapDefinition>> GetMapDefinitionsAsync(InvasionGameServerState state)
    {
        var maps = new List<GameMapDefinition>();
        foreach (var mapId in state.AnnouncedMapIds)
        {
            if (await state.Context.GetMapAsync(mapId).ConfigureAwait(false) is { } map)
            {
                maps.Add(map.Definition);
            }
        }

        return maps;
    }

    private bool IsDue(TConfiguration configuration, InvasionGameServerState state, DateTime now, TimeZoneInfo timeZone)
    {
        return this.forceStart || configuration.IsScheduledStartDue(state, now, timeZone, StartTolerance);
    }

    private List<InvasionSpawnConfiguration> GetMobs(InvasionGameServerState state)
    {
        var mobs = new List<InvasionSpawnConfiguration>(this.EffectiveConfiguration?.Mobs ?? []);
        if (this is IInvasionScheduleSpawns scheduleSpawns)
        {
            mobs.AddRange(scheduleSpawns.ActiveSpawns(state.Context));
        }

        return mobs;
    }

    private async ValueTask PrepareAsync(InvasionGameServerState state, TConfiguration configuration)
    {
        state.AnnouncedMapIds.Clear();
        var mobs = this.GetMobs(state);
        if (configuration.ForceSingleMap)
        {
            var allMaps = mobs.SelectMany(m => m.MapIds).Distinct().ToList();
            if (allMaps.Count > 0)
            {
                state.AnnouncedMapIds.Add(allMaps[Rand.NextInt(0, allMaps.Count)]);
            }
        }
        else
        {
            foreach (var mob in mobs.Where(m => m.MapIds.Count > 0))
            {
                var mapIds = mob.IsSpawnOnAllMaps ? mob.MapIds : [mob.MapIds[Rand.NextInt(0, mob.MapIds.Count)]];
                state.AnnouncedMapIds.AddRange(mapIds.Where(id => !state.AnnouncedMapIds.Contains(id)));
            }
        }

        var message = configuration.StartMessage is { Length: > 0 } startMessage
            ? this.FormatMessage(state, startMessage)
            : this.GetDefaultStartMessage(state);
        await this.ShowMessageAsync(state, message).ConfigureAwait(false);
    }

    private string GetDefaultStartMessage(InvasionGameServerState state)
    {
        var monster = this.AnnouncedMonsterId is { } id && this.ResolveMonsterDefinition(state.Context, id) is { } definition
            ? definition.Designation.GetTranslation(CultureInfo.InvariantCulture, true)
            : this.GetType().Name.Replace("InvasionPlugIn", string.Empty, StringComparison.Ordinal);
        return this.FormatMessage(state, $"[{{mapName}}] {monster} invasion!");
    }

    private string FormatMessage(InvasionGameServerState state, string message)
    {
        var mapNames = state.AnnouncedMapIds
            .Select(id => state.Context.Configuration.Maps.FirstOrDefault(m => m.Number == id)?.Name.GetTranslation(CultureInfo.InvariantCulture, true) ?? $"Map {id}");
        return message.Replace("{mapName}", string.Join(", ", mapNames), StringComparison.Ordinal);
    }

    private async ValueTask ShowMessageAsync(InvasionGameServerState state, string message)
    {
        var displayMaps = this.EventDisplayMapIds;
        foreach (var player in await state.Context.GetPlayersAsync().ConfigureAwait(false))
        {
            if (displayMaps.Count == 0 || (player.CurrentMap is { } map && displayMaps.Contains(map.MapId)))
            {
                await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(message, MessageType.GoldenCenter)).ConfigureAwait(false);
            }
        }
    }
}
