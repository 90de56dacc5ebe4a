namespace RENVOLOR.GameLogic.Views.Character;

/// <summary>
/// The view which shows an effect at an object, e.g. the level-up effect at a player.
/// </summary>
public interface IShowEffectPlugIn : IViewPlugIn
{
    /// <summary>
    /// The types of the effects.
    /// </summary>
    public enum EffectType
    {
        /// <summary>
        /// The effect of a level-up.
        /// </summary>
        LevelUp,
    }

    /// <summary>
    /// Shows the effect at the object.
    /// </summary>
    /// <param name="target">The object at which the effect is shown.</param>
    /// <param name="effectType">The type of the effect.</param>
    ValueTask ShowEffectAsync(IAttackable target, EffectType effectType);
}
