namespace RENVOLOR.GameLogic.Views.World;

/// <summary>
/// The view which shows a moved object.
/// </summary>
public interface IObjectMovedPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the move.
    /// </summary>
    /// <param name="movedObject">The moved object.</param>
    /// <param name="moveType">The type of the move.</param>
    ValueTask ObjectMovedAsync(ILocateable movedObject, MoveType moveType);
}
