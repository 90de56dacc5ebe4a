using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic.PlayerActions.Skills;

/// <summary>
/// The attack of a player on a target with a skill: the damage of the player's attack, raised by the damage of
/// the skill and lowered by the defense of the target. The area skill plug-in of the skill learns about the hit.
/// </summary>
public static class SkillAttack
{
    /// <summary>
    /// Attacks the target with the learned skill of the number, if the target is active, outside of the safezone, a
    /// target the skill allows (and, for a player, the player attack restriction plug-ins) and in the range of the skill
    /// (plus two), the player can attack and pays the skill's costs.
    /// </summary>
    /// <param name="player">The attacking player.</param>
    /// <param name="target">The target.</param>
    /// <param name="skillId">The number of the skill.</param>
    /// <returns>The hit, or <c>null</c> if the target wasn't hit.</returns>
    public static async ValueTask<HitInfo?> AttackAsync(Player player, IAttackable target, ushort skillId)
    {
        if (player.SkillList?.GetSkill(skillId) is not { Skill: { } skill } skillEntry
            || !target.IsActive()
            || target.IsAtSafezone()
            || !target.CheckSkillTargetRestrictions(player, skill)
            || target is Player defender && !defender.B(player)
            || !player.IsInRange(target.Position, skill.Range + 2)
            || !await AttackActionValidator.CanAttackAsync(player, skill).ConfigureAwait(false)
            || !await player.TryConsumeForSkillAsync(skillEntry).ConfigureAwait(false))
        {
            return null;
        }

        return await HitAsync(player, target, skillEntry).ConfigureAwait(false);
    }

    /// <summary>
    /// Attacks the target with the skill.
    /// </summary>
    /// <param name="player">The attacking player.</param>
    /// <param name="target">The target.</param>
    /// <param name="skillEntry">The skill entry of the player.</param>
    /// <param name="targetAreaCenter">The center of the target area; the position of the target if not given.</param>
    /// <returns>The hit, or <c>null</c> if the target couldn't be hit.</returns>
    public static async ValueTask<HitInfo?> HitAsync(Player player, IAttackable target, SkillEntry skillEntry, Point? targetAreaCenter = null)
    {
        if (player.Attributes is not { } attributes || skillEntry.Skill is not { } skill || !target.IsAlive || target == player)
        {
            return null;
        }

        var (minimumAttribute, maximumAttribute) = skill.DamageType == DamageType.Wizardry
            ? (Stats.MinimumWizBaseDmg, Stats.MaximumWizBaseDmg)
            : (Stats.MinimumPhysBaseDmg, Stats.MaximumPhysBaseDmg);
        var minimum = (int)attributes[minimumAttribute] + skill.AttackDamage;
        var maximum = Math.Max(minimum, (int)attributes[maximumAttribute] + skill.AttackDamage);
        var damage = Math.Max(1, Rand.NextInt(minimum, maximum + 1) - (int)target.Attributes[Stats.DefenseBase]);
        var shieldDamage = target is Player ? (int)Math.Min(target.Attributes[Stats.CurrentShield], damage / 2) : 0;
        var hit = new HitInfo(damage - shieldDamage, shieldDamage, skillEntry);
        var plugInManager = player.GameContext.PlugInManager;
        if (!await target.ApplyHitAsync(player, hit, plugInManager).ConfigureAwait(false))
        {
            return null;
        }

        if (plugInManager.GetStrategy<short, IAreaSkillPlugIn>(skill.Number) is { } areaSkill)
        {
            await areaSkill.AfterTargetGotAttackedAsync(player, target, skillEntry, targetAreaCenter ?? target.Position, hit).ConfigureAwait(false);
        }

        await MasterSkillProcs.ApplyAsync(player, target, skillEntry).ConfigureAwait(false);

        return hit;
    }
}
