using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The terrain of a map, read from the terrain data of its definition: a header of three bytes and one byte of
/// flags per coordinate of the 256 x 256 grid (1 = safe zone, 4 = blocked, 8 = no ground).
/// </summary>
public sealed class GameMapTerrain
{
    private const int Size = 256;

    private const byte SafezoneFlag = 0x01;

    private const byte BlockedFlag = 0x04;

    private const byte NoGroundFlag = 0x08;

    private readonly List<Point> walkablePoints = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="GameMapTerrain"/> class.
    /// </summary>
    /// <param name="definition">The map definition.</param>
    public GameMapTerrain(GameMapDefinition definition)
    {
        var data = definition.TerrainData;
        for (var y = 0; y < Size; y++)
        {
            for (var x = 0; x < Size; x++)
            {
                var index = 3 + (y * Size) + x;
                var flags = data is not null && index < data.Length ? data[index] : (byte)0;
                var walkable = data is not null && index < data.Length && (flags & (BlockedFlag | NoGroundFlag)) == 0;
                this.WalkMap[x, y] = walkable;
                this.SafezoneMap[x, y] = (flags & SafezoneFlag) != 0;
                this.AIgrid[x, y] = (byte)(walkable ? 1 : 0);
                if (walkable)
                {
                    this.walkablePoints.Add(new Point((byte)x, (byte)y));
                }
            }
        }
    }

    /// <summary>
    /// Gets the map of the coordinates which can be walked on.
    /// </summary>
    public bool[,] WalkMap { get; } = new bool[Size, Size];

    /// <summary>
    /// Gets the map of the coordinates which are in a safe zone.
    /// </summary>
    public bool[,] SafezoneMap { get; } = new bool[Size, Size];

    /// <summary>
    /// Gets the grid of the monster movement: 1 where a monster may walk, otherwise 0.
    /// </summary>
    public byte[,] AIgrid { get; } = new byte[Size, Size];

    /// <summary>
    /// Gets a random coordinate which can be walked on; <c>null</c> if the map has none.
    /// </summary>
    public Point? RandomWalkableCoordinate => this.walkablePoints.Count == 0
        ? null
        : this.walkablePoints[Rand.NextInt(0, this.walkablePoints.Count)];
}
