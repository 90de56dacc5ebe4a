namespace RENVOLOR.Pathfinding;

/// <summary>
/// One step of a found path.
/// </summary>
/// <param name="ThisPoint">The point of this step.</param>
/// <param name="PreviousPoint">The point of the step before.</param>
public readonly record struct PathResultNode(Point ThisPoint, Point PreviousPoint);
