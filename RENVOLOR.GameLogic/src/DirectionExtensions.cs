using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Converts between directions and the neighbouring points of a map.
/// </summary>
public static class DirectionExtensions
{
    /// <summary>
    /// Gets the direction from one point towards another.
    /// </summary>
    /// <param name="from">The start point.</param>
    /// <param name="to">The target point.</param>
    /// <returns>The direction; <see cref="Direction.Undefined"/> if both points are the same.</returns>
    public static Direction GetDirectionTo(this Point from, Point to) =>
        (Math.Sign(to.X - from.X), Math.Sign(to.Y - from.Y)) switch
        {
            (-1, 0) => Direction.West,
            (-1, 1) => Direction.SouthWest,
            (0, 1) => Direction.South,
            (1, 1) => Direction.SouthEast,
            (1, 0) => Direction.East,
            (1, -1) => Direction.NorthEast,
            (0, -1) => Direction.North,
            (-1, -1) => Direction.NorthWest,
            _ => Direction.Undefined,
        };

    /// <summary>
    /// Gets the neighbouring point in the given direction; a point at the border of the map stays there.
    /// </summary>
    /// <param name="point">The point.</param>
    /// <param name="direction">The direction.</param>
    /// <returns>The neighbouring point.</returns>
    public static Point CalculateTargetPoint(this Point point, Direction direction)
    {
        var (dx, dy) = direction switch
        {
            Direction.West => (-1, 0),
            Direction.SouthWest => (-1, 1),
            Direction.South => (0, 1),
            Direction.SouthEast => (1, 1),
            Direction.East => (1, 0),
            Direction.NorthEast => (1, -1),
            Direction.North => (0, -1),
            Direction.NorthWest => (-1, -1),
            _ => (0, 0),
        };
        return new Point((byte)Math.Clamp(point.X + dx, 0, 255), (byte)Math.Clamp(point.Y + dy, 0, 255));
    }
}
