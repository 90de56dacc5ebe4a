namespace RENVOLOR.GameLogic;

/// <summary>
/// An object which walks step by step over a map.
/// </summary>
public interface ISupportWalk : ILocateable
{
    /// <summary>
    /// Gets a value indicating whether the object is walking.
    /// </summary>
    bool IsWalking { get; }

    /// <summary>
    /// Stops the walk at the current position.
    /// </summary>
    ValueTask StopWalkingAsync();
}
