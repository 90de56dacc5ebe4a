namespace RENVOLOR.GameLogic.Views.Character;

/// <summary>
/// The view which updates the stats of the character.
/// </summary>
public interface IUpdateCharacterStatsPlugIn : IViewPlugIn
{
    /// <summary>
    /// Updates the stats.
    /// </summary>
    ValueTask UpdateCharacterStatsAsync();
}
