/*
 * Registers magic effect 130 (0x82), an add-final power-up on total vitality. Both its duration
 * and its boost scale with total energy. It follows the same three steps as the block and
 * ignore-defense effects: effect, energy-driven duration, then one power-up carrying its own
 * energy relationship.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Properties;

namespace RENVOLOR.Persistence.Initialization.Skills;

/// <summary>
/// Increase health magic effect 130: add-final vitality +16.8 + (energy × 0.1), at most 200.
/// </summary>
public class IncreaseHealthEffectInitializer : InitializerBase
{
	public IncreaseHealthEffectInitializer(
		IContext context,
		GameConfiguration gameConfiguration
	)
		: base(context, gameConfiguration) { }

	public override void Initialize()
	{
		var effect = Context.CreateNew<MagicEffectDefinition>();

		GameConfiguration.MagicEffects.Add(effect);
		effect.Number = 0x82;
		effect.Name = LocalizedStringResourceExtensions.FromResource(() => MagicEffectNames.IncreaseHealthSkillEffect);
		effect.InformObservers = true;
		// The block effect uses the neighbouring value 0x4A here.
		effect.SubType = 0x49;
		effect.SendDuration = false;
		effect.StopByDeath = true;

		// Duration is 60 base plus 0.2 per energy point, capped at 180. For example, 300 energy
		// gives 120.
		effect.Duration = Context.CreateNew<PowerUpDefinitionValue>();
		effect.Duration.ConstantValue.Value = 60f;
		effect.Duration.MaximumValue = 180f;

		// 0.2f per energy point.
		var defaultRelationship = Context.CreateNew<AttributeRelationship>();
		defaultRelationship.InputAttribute = Stats.TotalEnergy.GetPersistent(GameConfiguration);
		defaultRelationship.InputOperator = InputOperator.Multiply;
		defaultRelationship.InputOperand = 0.2f;
		effect.Duration.RelatedValues.Add(defaultRelationship);

		var powerUpDefinition = Context.CreateNew<PowerUpDefinition>();
		effect.PowerUpDefinitions.Add(powerUpDefinition);
		powerUpDefinition.TargetAttribute = Stats.TotalVitality.GetPersistent(GameConfiguration);

		powerUpDefinition.Boost = Context.CreateNew<PowerUpDefinitionValue>();
		// Per the summary's formula, 400 energy gives 16.8 + 40 = 56.8 vitality. The 200 cap is
		// reached at 1832 energy (16.8 + 183.2).
		powerUpDefinition.Boost.ConstantValue.Value = 16.8f;
		powerUpDefinition.Boost.ConstantValue.AggregateType = AggregateType.AddFinal;
		powerUpDefinition.Boost.MaximumValue = 200f;

		// 0.1f per energy point.
		var skillDefinition = Context.CreateNew<AttributeRelationship>();
		skillDefinition.InputAttribute = Stats.TotalEnergy.GetPersistent(GameConfiguration);
		skillDefinition.InputOperator = InputOperator.Multiply;
		skillDefinition.InputOperand = 0.1f;
		powerUpDefinition.Boost.RelatedValues.Add(skillDefinition);
	}
}
