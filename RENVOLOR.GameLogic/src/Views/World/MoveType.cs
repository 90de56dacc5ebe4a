namespace RENVOLOR.GameLogic.Views.World;

/// <summary>
/// The type of a move of an object.
/// </summary>
public enum MoveType
{
    /// <summary>
    /// The object walks step by step.
    /// </summary>
    Walk,

    /// <summary>
    /// The object is moved at once, e.g. teleported.
    /// </summary>
    Instant,
}
