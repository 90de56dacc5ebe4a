using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.ObjectPool;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Pathfinding;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The context of the game: holds the players and creates the maps on demand.
/// </summary>
public class GameContext : IGameContext, IDisposable
{
    private readonly Timer periodicTaskTimer;

    private int periodicTaskRunning;

    private readonly ConcurrentDictionary<ushort, GameMap> maps = new();

    private readonly ConcurrentDictionary<Player, byte> players = new();

    private long[]? experienceTable;

    /// <summary>
    /// Initializes a new instance of the <see cref="GameContext"/> class.
    /// </summary>
    /// <param name="configuration">The game configuration.</param>
    /// <param name="persistenceContextProvider">The persistence context provider.</param>
    /// <param name="plugInManager">The plug-in manager.</param>
    /// <param name="loggerFactory">The logger factory.</param>
    public GameContext(GameConfiguration configuration, IPersistenceContextProvider persistenceContextProvider, PlugInManager plugInManager, ILoggerFactory loggerFactory)
    {
        this.Configuration = configuration;
        this.PersistenceContextProvider = persistenceContextProvider;
        this.PlugInManager = plugInManager;
        this.LoggerFactory = loggerFactory;
        this.FeaturePlugIns = plugInManager.GetPlugInPoint<IFeaturePlugIn>() as PlugInContainerBase<IFeaturePlugIn>
            ?? throw new InvalidOperationException("The plug-in point of the feature plug-ins has no proxy.");
        this.PathFinderPool = new Pooling.ObjectPool<PathFinder>(new DefaultPooledObjectPolicy<PathFinder>());
        this.DropGenerator = new DefaultDropGenerator(configuration, Rand.GetRandomizer());
        this.PartyManager = new PartyManager(this);
        this.DuelRoomManager = new DuelRoomManager(this);
        this.OfflinePlayerManager = new Offline.OfflinePlayerManager(this);
        this.periodicTaskTimer = new Timer(_ => _ = this.ExecutePeriodicTasksAsync(), null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
    }

    /// <inheritdoc />
    public GameConfiguration Configuration { get; }

    /// <inheritdoc />
    public long[] ExperienceTable => this.experienceTable ??= BuildExperienceTable(this.Configuration.ExperienceFormula, this.Configuration.MaximumLevel);

    /// <inheritdoc />
    public PlugInManager PlugInManager { get; }

    /// <inheritdoc />
    public IPersistenceContextProvider PersistenceContextProvider { get; }

    /// <inheritdoc />
    public ILoggerFactory LoggerFactory { get; }

    /// <inheritdoc />
    public PlugInContainerBase<IFeaturePlugIn> FeaturePlugIns { get; }

    /// <inheritdoc />
    public IObjectPool<PathFinder> PathFinderPool { get; }

    /// <inheritdoc />
    public IDropGenerator DropGenerator { get; }

    /// <inheritdoc />
    public PartyManager PartyManager { get; }

    /// <inheritdoc />
    public DuelRoomManager DuelRoomManager { get; }

    /// <inheritdoc />
    public Offline.OfflinePlayerManager OfflinePlayerManager { get; }

    /// <inheritdoc />
    public RENVOLOR.GameLogic.MiniGames.MiniGameRegistry MiniGames { get; } = new();

    /// <inheritdoc />
    public TimeZoneInfo ServerTimeZone { get; set; } = TimeZoneInfo.Local;

    /// <summary>
    /// Occurs when a part changed values of the configuration at run time, so that parts which keep
    /// values of it take them again.
    /// </summary>
    public event EventHandler? ConfigurationRefreshed;

    /// <summary>
    /// Tells the parts which keep values of the configuration that it was changed at run time.
    /// </summary>
    public void RefreshConfiguration() => this.ConfigurationRefreshed?.Invoke(this, EventArgs.Empty);

    /// <summary>Gets the number of players in the game.</summary>
    public int PlayerCount => this.players.Count;

    /// <inheritdoc />
    public ValueTask<IReadOnlyList<Player>> GetPlayersAsync() => ValueTask.FromResult<IReadOnlyList<Player>>(this.players.Keys.ToList());

    /// <inheritdoc />
    public async ValueTask ForEachPlayerAsync(Func<Player, Task> action)
    {
        await Task.WhenAll(this.players.Keys.Select(action)).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public Player? GetPlayerByCharacterName(string name) =>
        this.players.Keys.FirstOrDefault(p => string.Equals(p.SelectedCharacter?.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <inheritdoc />
    public async ValueTask<GameMap?> GetMapAsync(ushort mapId, bool createIfNotExists = true)
    {
        if (this.maps.TryGetValue(mapId, out var map) || !createIfNotExists)
        {
            return map;
        }

        var definition = this.Configuration.Maps?.FirstOrDefault(m => m.Number == mapId);
        if (definition is null)
        {
            return null;
        }

        var created = this.CreateMap(definition);
        map = this.maps.GetOrAdd(mapId, created);
        if (map == created)
        {
            await NPC.GameMapSpawns.SpawnAsync(this, map).ConfigureAwait(false);
        }

        return map;
    }

    /// <summary>
    /// Gets the maps which were created.
    /// </summary>
    /// <returns>The maps.</returns>
    public ValueTask<IReadOnlyList<GameMap>> GetMapsAsync() => ValueTask.FromResult<IReadOnlyList<GameMap>>(this.maps.Values.ToList());

    /// <inheritdoc />
    public ValueTask AddPlayerAsync(Player player)
    {
        this.players.TryAdd(player, 0);
        return ValueTask.CompletedTask;
    }

    /// <inheritdoc />
    public ValueTask RemovePlayerAsync(Player player)
    {
        this.players.TryRemove(player, out _);
        return ValueTask.CompletedTask;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        this.periodicTaskTimer.Dispose();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Executes the periodic task plug-ins once; a run is skipped while the previous one is still going.
    /// </summary>
    /// <returns>The task of the run.</returns>
    protected async ValueTask ExecutePeriodicTasksAsync()
    {
        if (Interlocked.Exchange(ref this.periodicTaskRunning, 1) == 1)
        {
            return;
        }

        try
        {
            if (this.PlugInManager.GetPlugInPoint<IPeriodicTaskPlugIn>() is { } plugIn)
            {
                await plugIn.ExecuteTaskAsync(this).ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            this.LoggerFactory.CreateLogger<GameContext>().LogError(ex, "Error while executing the periodic tasks.");
        }
        finally
        {
            this.periodicTaskRunning = 0;
        }
    }

    private GameMap CreateMap(GameMapDefinition definition)
    {
        var map = new GameMap(definition);
        map.ObjectAdded += async (m, obj) =>
        {
            if (this.PlugInManager.GetPlugInPoint<IObjectAddedToMapPlugIn>() is { } plugIn)
            {
                await plugIn.ObjectAddedToMapAsync(m, obj).ConfigureAwait(false);
            }
        };
        map.ObjectRemoved += async (m, obj) =>
        {
            if (this.PlugInManager.GetPlugInPoint<IObjectRemovedFromMapPlugIn>() is { } plugIn)
            {
                await plugIn.ObjectRemovedFromMapAsync(m, obj).ConfigureAwait(false);
            }
        };
        return map;
    }

    /// <summary>
    /// Builds the experience table: the experience a character needs for each level from 0 to the maximum level,
    /// by the experience formula of the configuration; all 0 without formula.
    /// </summary>
    /// <param name="formula">The experience formula, in which <c>level</c> stands for the level.</param>
    /// <param name="maximumLevel">The maximum level.</param>
    /// <returns>The experience of each level.</returns>
    public static long[] BuildExperienceTable(string formula, short maximumLevel)
    {
        var experience = string.IsNullOrWhiteSpace(formula) ? (_ => 0) : FormulaEvaluator.Compile(formula);
        return Enumerable.Range(0, Math.Max(0, (int)maximumLevel) + 1).Select(level => (long)experience(level)).ToArray();
    }
}
