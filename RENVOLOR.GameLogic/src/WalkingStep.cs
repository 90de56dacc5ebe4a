using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic;

/// <summary>
/// A step of a walk from one point of a map to the next.
/// </summary>
/// <param name="From">The point where the step starts.</param>
/// <param name="To">The point where the step ends.</param>
/// <param name="Direction">The direction of the step.</param>
public readonly record struct WalkingStep(Point From, Point To, Direction Direction);
