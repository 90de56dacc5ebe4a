using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic;

/// <summary>
/// A world location anchored to a specific map where a companion party was ordered to hunt.
/// </summary>
/// <param name="Position">Where on <paramref name="MapNumber"/> to send the party.</param>
/// <param name="MapNumber">Map number the position belongs to.</param>
internal sealed record HuntingSpot(
    Point Position,
    short MapNumber);
