/*
 * Moves the caster onto a target's position, gated by the same season nine configuration as the
 * other skills. The caster must not be incapacitated, stunned or frozen, and the target must be
 * active, different from the caster and on the same map. It then consumes the skill cost, moves,
 * and broadcasts the animation. No distance limit is checked here, only the shared map.
 */
using RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views.World;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlayerActions.Skills;

#region SPELL_OF_PURSUIT
[PlugIn]
[Display(Name = "SpellOfPursuitSkillPlugIn_Name", Description = "SpellOfPursuitSkillPlugIn_Description", ResourceType = typeof(PlugInResources))]
[Guid("5E8F3A21-7C64-4B0D-9A52-E1C7B3D90620")]
public class SpellOfPursuitSkillPlugIn: TargetedSkillPluginBase {

	#region Constants

	public const short SkillNumber = 620;

	#endregion

	#region ISkillPlugIn INTERFACE IMPLEMENTATION
	public override short Key => SkillNumber;

	public override async ValueTask PerformSkillAsync(Player player, IAttackable target, ushort skillId) {
		var config = SeasonNineSystemsPlugIn.Get(player.GameContext);
		if (config == null || !config.IsActive() || config.Configuration?.SeasonNineSkillsEnabled != true) return;
		// A stunned or frozen attribute above zero blocks the cast, so a caster frozen by Spell of
		// Restriction's fallback effect cannot use this skill.
		if (target == null || target == player || AttackActionValidator.IsIncapacitated(player) ||
			player.Attributes is null || player.Attributes[Attributes.Stats.IsStunned] > 0 || player.Attributes[Attributes.Stats.IsFrozen] > 0) return;
		var skillEntry = player.SkillList?.GetSkill(skillId);
		var skill = skillEntry?.Skill;
		// Both the caster and a player target must be outside a safezone.
		if (skill == null || player.IsAtSafezone() || !target.IsActive() || player.CurrentMap != target.CurrentMap ||
			target is Player targetPlayer && (!targetPlayer.B(player) || targetPlayer.IsAtSafezone())) return;
		if (!await AttackActionValidator.CanAttackAsync(player, skill).ConfigureAwait(false)) return;
		// The cost is taken only after all checks pass, just before the move.
		if (!await player.TryConsumeForSkillAsync(skillEntry).ConfigureAwait(false)) return;

		// The caster moves to the exact target position, not to a point next to it.
		await player.MoveAsync(target.Position).ConfigureAwait(false);
		await player.ForEachWorldObserverAsync<IShowSkillAnimationPlugIn>(plugIn => plugIn.ShowSkillAnimationAsync(player, target, skill!, true), true).ConfigureAwait(false);
	}
	#endregion
}
#endregion
