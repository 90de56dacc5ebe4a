/*
 * Registers magic effect 129 (0x81), a power-up on the defense-ignore chance whose duration and
 * boost both grow with total energy. Initialize creates the effect through Context and adds it to
 * the configuration. It then attaches a duration value with one energy relationship. Last comes
 * one power-up definition whose boost carries a second energy relationship.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Properties;

namespace RENVOLOR.Persistence.Initialization.Skills;

/// <summary>
/// Ignore defense magic effect 129: add-final chance -0.0104 + (energy × 0.0001), at most 0.1.
/// </summary>
public class IgnoreDefenseEffectInitializer : InitializerBase
{
	public IgnoreDefenseEffectInitializer(
		IContext context,
		GameConfiguration gameConfiguration
	)
		: base(context, gameConfiguration) { }

	public override void Initialize()
	{
		var effect = Context.CreateNew<MagicEffectDefinition>();

		GameConfiguration.MagicEffects.Add(effect);
		effect.Number = 0x81;
		effect.Name = LocalizedStringResourceExtensions.FromResource(() => MagicEffectNames.IgnoreDefenseSkillEffect);
		effect.InformObservers = true;
		effect.SendDuration = false;
		effect.StopByDeath = true;

		// Duration starts at 60 with a cap of 180. Read additively, as the summary does for the
		// boost, 300 energy gives 60 + 60 = 120, and 600 energy reaches the cap.
		effect.Duration = Context.CreateNew<PowerUpDefinitionValue>();
		effect.Duration.ConstantValue.Value = 60;
		effect.Duration.MaximumValue = 180;

		// 0.2f per energy point.
		var defaultRelationship = Context.CreateNew<AttributeRelationship>();
		defaultRelationship.InputAttribute = Stats.TotalEnergy.GetPersistent(GameConfiguration);
		defaultRelationship.InputOperator = InputOperator.Multiply;
		defaultRelationship.InputOperand = 0.2f;
		effect.Duration.RelatedValues.Add(defaultRelationship);

		var powerUpDefinition = Context.CreateNew<PowerUpDefinition>();
		effect.PowerUpDefinitions.Add(powerUpDefinition);
		powerUpDefinition.TargetAttribute = Stats.DefenseIgnoreChance.GetPersistent(
			GameConfiguration
		);

		powerUpDefinition.Boost = Context.CreateNew<PowerUpDefinitionValue>();
		// Under the summary's formula the boost is below zero under 104 energy (100 energy gives
		// -0.0004). It reaches the 0.1 cap at 1104 energy (-0.0104 + 0.1104).
		powerUpDefinition.Boost.ConstantValue.Value = -0.0104f;
		powerUpDefinition.Boost.ConstantValue.AggregateType = AggregateType.AddFinal;
		powerUpDefinition.Boost.MaximumValue = 0.1f;

		// 0.0001f per energy point.
		var skillDefinition = Context.CreateNew<AttributeRelationship>();
		skillDefinition.InputAttribute = Stats.TotalEnergy.GetPersistent(GameConfiguration);
		skillDefinition.InputOperator = InputOperator.Multiply;
		skillDefinition.InputOperand = 0.0001f;
		powerUpDefinition.Boost.RelatedValues.Add(skillDefinition);
	}
}
