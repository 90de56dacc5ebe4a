using RENVOLOR.AttributeSystem;

namespace RENVOLOR.GameLogic.Views.Character;

/// <summary>
/// The view which shows the result of a stat increase.
/// </summary>
public interface IStatIncreaseResultPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the result.
    /// </summary>
    /// <param name="attribute">The increased stat attribute.</param>
    /// <param name="addedPoints">The added points.</param>
    ValueTask StatIncreaseResultAsync(AttributeDefinition attribute, ushort addedPoints);
}
