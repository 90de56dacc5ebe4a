namespace RENVOLOR.GameLogic.Views.World;

/// <summary>
/// The view which shows map changes.
/// </summary>
public interface IMapChangePlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows that a map change failed.
    /// </summary>
    ValueTask MapChangeFailedAsync();
}
