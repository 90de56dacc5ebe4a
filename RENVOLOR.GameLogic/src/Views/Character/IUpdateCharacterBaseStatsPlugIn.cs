namespace RENVOLOR.GameLogic.Views.Character;

/// <summary>
/// The view which updates the base stats of the character.
/// </summary>
public interface IUpdateCharacterBaseStatsPlugIn : IViewPlugIn
{
    /// <summary>
    /// Updates the base stats.
    /// </summary>
    ValueTask UpdateCharacterBaseStatsAsync();
}
