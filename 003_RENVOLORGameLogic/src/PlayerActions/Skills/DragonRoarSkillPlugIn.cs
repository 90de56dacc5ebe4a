using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlayerActions.Skills;

/// <summary>
/// "Dragon Roar" skill: hits the target and every other attackable object within the range around it.
/// </summary>
[PlugIn]
[Display(Name = "Dragon Roar skill", Description = "Dragon Roar: hits the target and the objects around it.")]
[Guid("6D1C4E0B-3F7A-4E2B-A8C5-1B9D7E3F2A64")]
public class DragonRoarSkillPlugIn : TargetedSkillPluginBase
{
    /// <inheritdoc />
    public override short Key => 264;

    /// <summary>
    /// Gets the range around the target in which objects are hit as well.
    /// </summary>
    protected virtual short Range => 3;

    /// <inheritdoc />
    public override async ValueTask PerformSkillAsync(Player player, IAttackable target, ushort skillId)
    {
        if (player.SkillList?.GetSkill(skillId) is not { Skill: { } skill } skillEntry
            || player.CurrentMap is not { } map
            || target.CurrentMap != map
            || !target.IsActive()
            || !player.IsInRange(target.Position, skill.Range + 2)
            || !await AttackActionValidator.CanAttackAsync(player, skill).ConfigureAwait(false)
            || !await player.TryConsumeForSkillAsync(skillEntry).ConfigureAwait(false))
        {
            return;
        }

        var targets = map.GetAttackablesInRange(target.Position, this.Range)
            .Where(t => t != player && t.IsActive() && !t.IsAtSafezone() && (t is not Player || t == target) && t.CheckSkillTargetRestrictions(player, skill))
            .ToList();
        foreach (var hitTarget in targets)
        {
            await SkillAttack.HitAsync(player, hitTarget, skillEntry, target.Position).ConfigureAwait(false);
        }
    }
}
