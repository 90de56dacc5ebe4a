using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Views.World;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlayerActions.Skills;

/// <summary>
/// Cure (master skill of the High Elf): removes the debuffs of a player.
/// </summary>
[PlugIn]
[Display(Name = "Cure skill", Description = "Cure (master skill of the High Elf): removes the debuffs of a player, cool time 3 seconds.")]
[Guid("9B466CD8-A5FC-406E-990B-0C188C0CF77F")]
public class CureSkillPlugIn : CooldownSkillPlugInBase
{
    /// <summary>
    /// Debuff effects cured by Cure.
    /// </summary>
    internal static readonly IReadOnlySet<short> Debuffs = new HashSet<short>
    {
        (short)EffectType.Scroll,
        (short)EffectType.Slow,
        (short)EffectType.Darkness,
        (short)EffectType.ResistScroll,
        (short)EffectType.Poison,
        (short)EffectType.Blind,
        (short)EffectType.Stun,
        (short)EffectType.Freeze,
        (short)EffectType.Snare,
        (short)EffectType.ShockCurse,
        (short)EffectType.Bind,
        (short)EffectType.Confuse,
        (short)EffectType.FatalPoison,
        (short)EffectType.Terror,
        (short)EffectType.SlaveSelection,
    };

    /// <inheritdoc />
    public override short Key => 425;

    /// <inheritdoc />
    protected override TimeSpan Cooldown => TimeSpan.FromSeconds(3);

    /// <summary>
    /// Removes all debuffs from a target.
    /// </summary>
    /// <param name="target">
    /// Player to heal.
    /// </param>
    /// <returns>
    /// Number of removed effects.
    /// </returns>
    internal static async ValueTask<int> CureAsync(IAttackable target)
    {
        var removed = 0;
        // The snapshot is taken first because disposing an effect mutates the effect list.
        foreach (MagicEffect effect in target.MagicEffectList!.GetActiveEffectsSnapshot()
            .Where(e => Debuffs.Contains(e.Definition.Number)))
        {
            await effect.DisposeAsync().ConfigureAwait(false);
            removed++;
        }

        return removed;
    }

    /// <inheritdoc />
    protected override async ValueTask PerformCooledSkillAsync(Player player, IAttackable target, ushort skillId)
    {
        var patient = target as Player;
        // The skill is only looked up when the target is a player and the caster is not
        // incapacitated. Otherwise context stays null and the cast is ignored.
        var context = patient is not null
                      && !AttackActionValidator.IsIncapacitated(player)
                      ? player.SkillList?.GetSkill(skillId)
                      : null;
        // Resources are consumed last, so a cast rejected for an inactive or distant patient costs
        // nothing. The range allows two tiles beyond the skill range. The patient is non-null here
        // because context is only set for a player target.
        if (context is not { Skill: { } skill }
            || !patient!.IsActive()
            || !player.IsInRange(patient.Position, skill.Range + 2)
            || !await player.TryConsumeForSkillAsync(context).ConfigureAwait(false))
        {
            return;
        }

        var cured = await CureAsync(patient).ConfigureAwait(false);

        // The animation is shown even when nothing was cured. The flag tells observers whether at
        // least one debuff was removed.
        await player.ForEachWorldObserverAsync<IShowSkillAnimationPlugIn>(
                p => p.ShowSkillAnimationAsync(player, patient, skill, cured > 0), true).ConfigureAwait(false);
    }
}
