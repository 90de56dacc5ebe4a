/*
 * Casts a self-buff that lowers the damage the caster receives, and only while the season nine
 * systems plug-in is active and its skills are enabled. The flow is: gate on configuration,
 * validate the caster and skill, consume the skill cost, build a magic effect, add it to the
 * caster's own effect list, then broadcast the animation. The effect definition is looked up by
 * number in the game configuration, or built at runtime if none is found. Power-ups come from that
 * definition when it has any; otherwise a single multiplier on the damage-receive attribute is
 * derived from the configured defense percent.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views.World;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlayerActions.Skills;

#region SPELL_OF_PROTECTION
[PlugIn]
[Display(Name = "SpellOfProtectionSkillPlugIn_Name", Description = "SpellOfProtectionSkillPlugIn_Description", ResourceType = typeof(PlugInResources))]
[Guid("5E8F3A21-7C64-4B0D-9A52-E1C7B3D90618")]
public class SpellOfProtectionSkillPlugIn: TargetedSkillPluginBase {

	#region Constants

	public const short SkillNumber = 618;
	/// <summary>
	/// Effect number used to find the configured definition and stamped on the runtime fallback.
	/// </summary>
	private const short ProtectionEffectNumber = 34;
	/// <summary>
	/// Used when the definition has no positive constant duration, which includes the runtime
	/// fallback.
	/// </summary>
	private const float DurationSeconds = 15f;

	#endregion

	#region ISkillPlugIn INTERFACE IMPLEMENTATION
	public override short Key => SkillNumber;

	public override async ValueTask PerformSkillAsync(Player player, IAttackable target, ushort skillId) {
		var config = SeasonNineSystemsPlugIn.Get(player.GameContext);
		// A null configuration object fails the `!= true` test, so it counts as disabled.
		if (config == null || !config.IsActive() || config.Configuration?.SeasonNineSkillsEnabled != true) return;

		// An incapacitated caster gets a null entry, so the next check returns.
		var skillEntry = AttackActionValidator.IsIncapacitated(player) ? null : player.SkillList?.GetSkill(skillId);
		var skill = skillEntry?.Skill;
		if (skill == null || !await AttackActionValidator.CanAttackAsync(player, skill).ConfigureAwait(false)) return;
		// The cost is consumed only after every check has passed; if consumption fails, nothing is
		// applied.
		if (!await player.TryConsumeForSkillAsync(skillEntry).ConfigureAwait(false)) return;

		// Example: 30 gives a multiplier of 0.7, and 0 clamps to 1 for 0.99. A value of 150 clamps
		// to 100, giving 0, which Max raises to 0.01, so the fallback element never cancels damage
		// fully.
		int percent = Math.Clamp(config.Configuration.SpellOfProtectionDefensePct, 1, 100);
		float multiplier = Math.Max(0.01f, 1f - percent / 100f);
		var definition = player.GameContext.Configuration.MagicEffects.FirstOrDefault(e => e.Number == ProtectionEffectNumber) ?? CreateRuntimeDefinition();
		// With null attributes no effect is added, but the cost is already spent and the animation
		// is still shown.
		if (player.Attributes is { } attributes) {
			// When the definition has power-ups, the computed multiplier is ignored.
			MagicEffect.ElementWithTarget[] powerUps = definition.PowerUpDefinitions is { Count: > 0 } definitions
				? definitions.Select(p => new MagicEffect.ElementWithTarget(attributes.CreateElement(p), p.TargetAttribute)).ToArray()
				: [new MagicEffect.ElementWithTarget(new SimpleElement(multiplier, AggregateType.Multiplicate), Stats.DamageReceiveDecrement)];
			var effect = new MagicEffect(TimeSpan.FromSeconds(definition.Duration?.ConstantValue is { Value: > 0f } constantDuration ? constantDuration.Value : DurationSeconds), definition, powerUps);
			await player.MagicEffectList.AddEffectAsync(effect).ConfigureAwait(false);
		}
		// The target argument is unused; the caster is shown as both source and target.
		await player.ForEachWorldObserverAsync<IShowSkillAnimationPlugIn>(plugIn => plugIn.ShowSkillAnimationAsync(player, player, skill!, true), true).ConfigureAwait(false);
	}

	private static MagicEffectDefinition CreateRuntimeDefinition() => new() {
		Number = ProtectionEffectNumber,
		Name = "Spell of Protection",
		InformObservers = true,
		StopByDeath = true,
	};
	#endregion
}
#endregion
