/*
 * Compass directions are numbered 1 to 8, with 0 as Undefined; alias names reuse these numbers
 * rather than adding new values.
 */
namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The Direction values.
/// </summary>
public enum Direction
{
    Undefined = 0,
    NotDefined = Undefined,
    NotSet = Undefined,
    West = 1,
    RightUp = West,
    SouthWest = 2,
    South = 3,
    Down = South,
    SouthEast = 4,
    East = 5,
    NorthEast = 6,
    North = 7,
    NorthWest = 8,
    LeftUp = NorthWest,
}
