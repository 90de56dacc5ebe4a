using System.Collections.Concurrent;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic;

/// <summary>
/// A map of the game world with the objects which are on it.
/// </summary>
public class GameMap
{
    private readonly ConcurrentDictionary<ushort, ILocateable> objects = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="GameMap"/> class.
    /// </summary>
    /// <param name="definition">The map definition.</param>
    public GameMap(GameMapDefinition definition)
    {
        this.Definition = definition;
        this.Terrain = new GameMapTerrain(definition);
    }

    /// <summary>
    /// Is raised after an object was added to the map.
    /// </summary>
    public event Func<GameMap, ILocateable, ValueTask>? ObjectAdded;

    /// <summary>
    /// Is raised after an object was removed from the map.
    /// </summary>
    public event Func<GameMap, ILocateable, ValueTask>? ObjectRemoved;

    /// <summary>
    /// Gets the map definition.
    /// </summary>
    public GameMapDefinition Definition { get; }

    /// <summary>
    /// Gets the number of the map.
    /// </summary>
    public ushort MapId => (ushort)this.Definition.Number;

    /// <summary>
    /// Gets the terrain.
    /// </summary>
    public GameMapTerrain Terrain { get; }

    /// <summary>
    /// Gets the spawn gate of the map in its safe zone, or <c>null</c> when it has none.
    /// </summary>
    public ExitGate? SafeZoneSpawnGate => this.Definition.GetSafezoneGate(this.Terrain);

    /// <summary>
    /// Gets a value indicating whether the map was torn down, e.g. the map of a finished mini game.
    /// </summary>
    public bool IsTornDown { get; private set; }

    /// <summary>
    /// Gets the objects which are on the map.
    /// </summary>
    public IEnumerable<ILocateable> Objects => this.objects.Values;

    /// <summary>
    /// Adds an object to the map.
    /// </summary>
    /// <param name="locateable">The object.</param>
    public async ValueTask AddAsync(ILocateable locateable)
    {
        if (this.objects.TryAdd(locateable.Id, locateable) && this.ObjectAdded is { } added)
        {
            await added(this, locateable).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Removes an object from the map.
    /// </summary>
    /// <param name="locateable">The object.</param>
    public async ValueTask RemoveAsync(ILocateable locateable)
    {
        if (this.objects.TryRemove(new KeyValuePair<ushort, ILocateable>(locateable.Id, locateable)) && this.ObjectRemoved is { } removed)
        {
            await removed(this, locateable).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Gets the object with the given id.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <returns>The object, or <c>null</c>.</returns>
    public ILocateable? GetObject(ushort id) => this.objects.GetValueOrDefault(id);

    /// <summary>
    /// Gets the objects within the range of a point.
    /// </summary>
    /// <param name="point">The point.</param>
    /// <param name="range">The range.</param>
    /// <returns>The objects in range.</returns>
    public IEnumerable<ILocateable> GetObjectsInRange(Point point, int range) =>
        this.objects.Values.Where(o => o.IsInRange(point, range));

    /// <summary>
    /// Gets the attackable objects within the range of a point.
    /// </summary>
    /// <param name="point">The point.</param>
    /// <param name="range">The range.</param>
    /// <returns>The attackable objects in range.</returns>
    public IEnumerable<IAttackable> GetAttackablesInRange(Point point, int range) =>
        this.GetObjectsInRange(point, range).OfType<IAttackable>();

    /// <summary>
    /// Gets the NPCs within the range of a point.
    /// </summary>
    /// <param name="point">The point.</param>
    /// <param name="range">The range.</param>
    /// <returns>The NPCs in range.</returns>
    public IEnumerable<NonPlayerCharacter> GetNpcsInRange(Point point, int range) =>
        this.GetObjectsInRange(point, range).OfType<NonPlayerCharacter>();

    /// <summary>
    /// Gets the attackable NPCs of the map.
    /// </summary>
    /// <returns>The attackable NPCs.</returns>
    public IEnumerable<AttackableNpcBase> GetAttackableNpcs() => this.objects.Values.OfType<AttackableNpcBase>();

    /// <summary>
    /// Tears the map down: removes all its objects.
    /// </summary>
    public async ValueTask TearDownAsync()
    {
        this.IsTornDown = true;
        foreach (var obj in this.objects.Values.ToList())
        {
            await this.RemoveAsync(obj).ConfigureAwait(false);
        }
    }

    /// <inheritdoc />
    public override string ToString() => $"{this.Definition.Name} ({this.MapId})";
}
