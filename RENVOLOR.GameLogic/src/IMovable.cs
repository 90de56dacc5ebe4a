using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic;

/// <summary>
/// An object which can be moved to another point of its map at once.
/// </summary>
public interface IMovable : ILocateable
{
    /// <summary>
    /// Moves the object to the target point.
    /// </summary>
    /// <param name="target">The target point.</param>
    ValueTask MoveAsync(Point target);
}
