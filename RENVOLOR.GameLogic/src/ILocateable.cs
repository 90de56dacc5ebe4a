using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic;

/// <summary>
/// An object which has a position on a map.
/// </summary>
public interface ILocateable : IIdentifiable
{
    /// <summary>
    /// Gets the map on which the object is.
    /// </summary>
    GameMap? CurrentMap { get; }

    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    Point Position { get; set; }
}
