namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The Direction values.
/// </summary>
public enum Direction
{
    Undefined,
    Down,
    East,
    LeftUp,
    North,
    NorthEast,
    NorthWest,
    NotDefined,
    NotSet,
    RightUp,
    South,
    SouthEast,
    SouthWest,
    West,
}
