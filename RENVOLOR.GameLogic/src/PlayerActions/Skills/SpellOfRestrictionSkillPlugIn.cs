/*
 * Places a restricting effect on a target, gated by the season nine configuration. It validates
 * the caster, the target and the range, consumes the skill cost, and then adds a magic effect to
 * the target's effect list rather than the caster's. It uses the configured definition for effect
 * number 65 if one exists, else a runtime one. Without configured power-ups, the effect sets the
 * target's frozen attribute for the fallback 15 seconds.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views.World;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlayerActions.Skills;

#region SPELL_OF_RESTRICTION
[PlugIn]
[Display(Name = "SpellOfRestrictionSkillPlugIn_Name", Description = "SpellOfRestrictionSkillPlugIn_Description", ResourceType = typeof(PlugInResources))]
[Guid("5E8F3A21-7C64-4B0D-9A52-E1C7B3D90619")]
public class SpellOfRestrictionSkillPlugIn: TargetedSkillPluginBase {

	#region Constants

	public const short SkillNumber = 619;
	private const short RestrictionEffectNumber = 65;
	private const float DurationSeconds = 15f;

	#endregion

	#region ISkillPlugIn INTERFACE IMPLEMENTATION
	public override short Key => SkillNumber;

	public override async ValueTask PerformSkillAsync(Player player, IAttackable target, ushort skillId) {
		var config = SeasonNineSystemsPlugIn.Get(player.GameContext);
		if (config == null || !config.IsActive() || config.Configuration?.SeasonNineSkillsEnabled != true) return;
		if (target == null || target == player || AttackActionValidator.IsIncapacitated(player)) return;
		var skillEntry = player.SkillList?.GetSkill(skillId);
		var skill = skillEntry?.Skill;
		// The range gets a slack of 2. Example: a skill range of 4 lets the target be up to 6
		// away.
		if (skill == null || player.IsAtSafezone() || !target.IsActive() || !player.IsInRange(target.Position, skill.Range + 2) || target is Player targetPlayer && !targetPlayer.B(player)) return;
		if (!await AttackActionValidator.CanAttackAsync(player, skill).ConfigureAwait(false)) return;
		if (!await player.TryConsumeForSkillAsync(skillEntry).ConfigureAwait(false)) return;

		var definition = player.GameContext.Configuration.MagicEffects.FirstOrDefault(e => e.Number == RestrictionEffectNumber) ?? CreateRuntimeDefinition();
		// Configured power-up elements are created from the target's attributes, because the
		// effect lives on the target.
		MagicEffect.ElementWithTarget[] powerUps = definition.PowerUpDefinitions is { Count: > 0 } definitions
			? [.. definitions.Select(p => new MagicEffect.ElementWithTarget(target.Attributes.CreateElement(p), p.TargetAttribute))]
			: [new MagicEffect.ElementWithTarget(new SimpleElement(1, AggregateType.AddFinal), Stats.IsFrozen)];
		var effect = new MagicEffect(TimeSpan.FromSeconds(definition.Duration?.ConstantValue is { Value: > 0f } constantDuration ? constantDuration.Value : DurationSeconds), definition, powerUps);
		await target.MagicEffectList.AddEffectAsync(effect).ConfigureAwait(false);
		await player.ForEachWorldObserverAsync<IShowSkillAnimationPlugIn>(plugIn => plugIn.ShowSkillAnimationAsync(player, target, skill!, true), true).ConfigureAwait(false);
	}

	/// <summary>
	/// Not stored in configuration; a new instance is created on each cast that finds no configured
	/// definition.
	/// </summary>
	private static MagicEffectDefinition CreateRuntimeDefinition() => new() {
		Number = RestrictionEffectNumber,
		Name = "Spell of Restriction",
		InformObservers = true,
		StopByDeath = true,
	};
	#endregion
}
#endregion
