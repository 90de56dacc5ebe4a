using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic.NPC;

/// <summary>
/// A non-player character of a map, spawned within its spawn area.
/// </summary>
public class NonPlayerCharacter : ILocateable, IAsyncDisposable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="NonPlayerCharacter"/> class.
    /// </summary>
    /// <param name="spawnInfo">The spawn area.</param>
    /// <param name="stats">The definition of the NPC.</param>
    /// <param name="map">The map.</param>
    public NonPlayerCharacter(MonsterSpawnArea spawnInfo, MonsterDefinition stats, GameMap map)
    {
        this.SpawnArea = spawnInfo;
        this.Definition = stats;
        this.CurrentMap = map;
        this.Id = ObjectIds.Next();
    }

    /// <summary>
    /// Gets the spawn area.
    /// </summary>
    public MonsterSpawnArea SpawnArea { get; }

    /// <summary>
    /// Gets the definition.
    /// </summary>
    public MonsterDefinition Definition { get; }

    /// <inheritdoc />
    public ushort Id { get; }

    /// <inheritdoc />
    public GameMap CurrentMap { get; }

    /// <inheritdoc />
    GameMap? ILocateable.CurrentMap => this.CurrentMap;

    /// <inheritdoc />
    public Point Position { get; set; }

    /// <summary>
    /// Gets a value indicating whether the NPC was disposed.
    /// </summary>
    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Initializes the NPC: places it on a walkable point of its spawn area.
    /// </summary>
    public virtual void Initialize()
    {
        this.Position = this.GetSpawnPosition();
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        if (this.IsDisposed)
        {
            return;
        }

        this.IsDisposed = true;
        await this.CurrentMap.RemoveAsync(this).ConfigureAwait(false);
        await this.DisposeAsyncCore().ConfigureAwait(false);
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc />
    public override string ToString() => $"{this.Definition.Designation} ({this.Id})";

    /// <summary>
    /// Releases what the derived class holds.
    /// </summary>
    /// <returns>The task.</returns>
    protected virtual ValueTask DisposeAsyncCore() => ValueTask.CompletedTask;

    /// <summary>
    /// Gets a position within the spawn area; a walkable one if the area has any.
    /// </summary>
    /// <returns>The position.</returns>
    protected Point GetSpawnPosition()
    {
        var area = this.SpawnArea;
        for (var attempt = 0; attempt < 20; attempt++)
        {
            var x = (byte)Rand.NextInt(area.X1, area.X2 + 1);
            var y = (byte)Rand.NextInt(area.Y1, area.Y2 + 1);
            if (this.CurrentMap.Terrain.WalkMap[x, y])
            {
                return new Point(x, y);
            }
        }

        return new Point(area.X1, area.Y1);
    }
}
