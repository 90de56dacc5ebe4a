/*
 * Registers magic effect 131 (0x83), an energy-scaled power-up on the block bonus attribute. It is
 * built in the same order as the other effect initializers: effect, energy-driven duration, then
 * one power-up with its own energy relationship. IncreaseBlockPowerUpEffectInitializer looks this
 * effect up by number 0x83 to copy its values.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Properties;

namespace RENVOLOR.Persistence.Initialization.Skills;

/// <summary>
/// Increase block magic effect 131: add-final block bonus +2 + (energy × 0.1), at most 100.
/// </summary>
public class IncreaseBlockEffectInitializer : InitializerBase
{
	public IncreaseBlockEffectInitializer(
		IContext context,
		GameConfiguration gameConfiguration
	)
		: base(context, gameConfiguration) { }

	public override void Initialize()
	{
		var effect = Context.CreateNew<MagicEffectDefinition>();

		GameConfiguration.MagicEffects.Add(effect);
		effect.Number = 0x83;
		effect.Name = LocalizedStringResourceExtensions.FromResource(() => MagicEffectNames.IncreaseBlockSkillEffect);
		effect.InformObservers = true;
		// A SubType is set here and on the health effect (0x49) but not on the ignore-defense
		// effect.
		effect.SubType = 0x4A;
		effect.SendDuration = false;
		effect.StopByDeath = true;

		// Same duration rule as effect 129: 60 base, 0.2 per energy point, capped at 180.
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
		powerUpDefinition.TargetAttribute = Stats.IncreaseBlockBonus.GetPersistent(
			GameConfiguration
		);

		powerUpDefinition.Boost = Context.CreateNew<PowerUpDefinitionValue>();
		// Per the summary's formula, 500 energy gives 2 + 50 = 52, and the 100 cap is reached at
		// 980 energy.
		powerUpDefinition.Boost.ConstantValue.Value = 2f;
		powerUpDefinition.Boost.ConstantValue.AggregateType = AggregateType.AddFinal;
		powerUpDefinition.Boost.MaximumValue = 100f;

		// 0.1f per energy point.
		var skillDefinition = Context.CreateNew<AttributeRelationship>();
		skillDefinition.InputAttribute = Stats.TotalEnergy.GetPersistent(GameConfiguration);
		skillDefinition.InputOperator = InputOperator.Multiply;
		skillDefinition.InputOperand = 0.1f;
		powerUpDefinition.Boost.RelatedValues.Add(skillDefinition);
	}
}
