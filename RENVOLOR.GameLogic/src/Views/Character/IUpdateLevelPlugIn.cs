namespace RENVOLOR.GameLogic.Views.Character;

/// <summary>
/// The view which updates the level of the character.
/// </summary>
public interface IUpdateLevelPlugIn : IViewPlugIn
{
    /// <summary>
    /// Updates the level.
    /// </summary>
    ValueTask UpdateLevelAsync();

    /// <summary>
    /// Updates the master level.
    /// </summary>
    ValueTask UpdateMasterLevelAsync();
}
