namespace RENVOLOR.GameLogic.Views.World;

/// <summary>
/// The view which shows the animation of a skill.
/// </summary>
public interface IShowSkillAnimationPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the animation.
    /// </summary>
    /// <param name="attacker">The attacker.</param>
    /// <param name="target">The target.</param>
    /// <param name="skillNumber">The number of the skill.</param>
    /// <param name="effectApplied">Whether the effect was applied.</param>
    ValueTask ShowSkillAnimationAsync(IAttacker attacker, IAttackable? target, short skillNumber, bool effectApplied);

    /// <summary>
    /// Shows the animation of a skill.
    /// </summary>
    /// <param name="attacker">The attacker.</param>
    /// <param name="target">The target.</param>
    /// <param name="skill">The skill.</param>
    /// <param name="effectApplied">Whether the effect was applied.</param>
    ValueTask ShowSkillAnimationAsync(IAttacker attacker, IAttackable? target, RENVOLOR.DataModel.Configuration.Skill skill, bool effectApplied) =>
        this.ShowSkillAnimationAsync(attacker, target, skill.Number, effectApplied);
}
