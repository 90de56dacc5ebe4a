namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

/// <summary>
/// Names how a tier's reset level points setting is applied to a character.
/// </summary>
public enum ResetPointsMode
{
    /// <summary>
    /// The stat points are set to the configured amount, as if the character reached that level.
    /// </summary>
    Total,
    /// <summary>
    /// The configured amount of stat points is added to the character's remaining stat points.
    /// </summary>
    Add,
    /// <summary>
    /// The tier's points have no effect on the character.
    /// </summary>
    Keep
}
