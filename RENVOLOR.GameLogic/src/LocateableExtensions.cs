using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Extensions for <see cref="ILocateable"/>.
/// </summary>
public static class LocateableExtensions
{
    /// <summary>
    /// Gets the distance between two objects.
    /// </summary>
    /// <param name="objectFrom">The first object.</param>
    /// <param name="objectTo">The second object.</param>
    /// <returns>The euclidean distance.</returns>
    public static double GetDistanceTo(this ILocateable objectFrom, ILocateable objectTo) => objectFrom.Position.EuclideanDistanceTo(objectTo.Position);

    /// <summary>
    /// Determines whether a point lies within the range of the object.
    /// </summary>
    /// <param name="obj">The object.</param>
    /// <param name="point">The point.</param>
    /// <param name="range">The range.</param>
    /// <returns><c>true</c> if the point is within the range.</returns>
    public static bool IsInRange(this ILocateable obj, Point point, int range) => obj.Position.EuclideanDistanceSquaredTo(point) <= range * range;

    /// <summary>
    /// Determines whether another object lies within the range of the object.
    /// </summary>
    /// <param name="obj">The object.</param>
    /// <param name="other">The other object.</param>
    /// <param name="range">The range.</param>
    /// <returns><c>true</c> if the other object is within the range.</returns>
    public static bool IsInRange(this ILocateable obj, ILocateable other, int range) => obj.IsInRange(other.Position, range);

    /// <summary>
    /// Determines whether the object stands in a safe zone of its map.
    /// </summary>
    /// <param name="obj">The object.</param>
    /// <returns><c>true</c> if the object is in a safe zone.</returns>
    public static bool IsAtSafezone(this ILocateable obj) => obj.CurrentMap?.Terrain.SafezoneMap[obj.Position.X, obj.Position.Y] ?? false;

    /// <summary>
    /// Determines whether the object takes part in the game: it is alive and stands on a map.
    /// </summary>
    /// <param name="attackable">The object.</param>
    /// <returns><c>true</c> if the object is alive and on a map.</returns>
    public static bool IsActive(this IAttackable attackable) => attackable.IsAlive && attackable.CurrentMap is not null;
}
