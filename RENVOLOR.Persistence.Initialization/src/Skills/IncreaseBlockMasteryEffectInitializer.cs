/*
 * Registers magic effect 154 (0x9A) by copying the values of effect 153, then adds one power-up on
 * final defense. The copy chain runs 131 → 153 → 154, and each step finds its source by effect
 * number.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Properties;

namespace RENVOLOR.Persistence.Initialization.Skills;

/// <summary>
/// Increase block mastery magic effect 154: copies the values of effect 153; add-final defense +0.
/// </summary>
public class IncreaseBlockMasteryEffectInitializer : InitializerBase
{
	public IncreaseBlockMasteryEffectInitializer(
		IContext context,
		GameConfiguration gameConfiguration
	)
		: base(context, gameConfiguration) { }

	public override void Initialize()
	{
		var effect = Context.CreateNew<MagicEffectDefinition>();

		GameConfiguration.MagicEffects.Add(effect);
		effect.Number = 0x9A;
		effect.Name = LocalizedStringResourceExtensions.FromResource(() => MagicEffectNames.IncreaseBlockMasterySkillEffect);
		// 0x99 is the number given to the effect created by IncreaseBlockPowerUpEffectInitializer.
		CopyMagicEffectValues(effect, 0x99);

		var powerUpDefinition = Context.CreateNew<PowerUpDefinition>();
		effect.PowerUpDefinitions.Add(powerUpDefinition);
		powerUpDefinition.TargetAttribute = Stats.DefenseFinal.GetPersistent(
			GameConfiguration
		);

		// The boost is a zero add-final constant with no cap and no energy relationship. As set
		// here it contributes 0 to final defense.
		powerUpDefinition.Boost = Context.CreateNew<PowerUpDefinitionValue>();
		powerUpDefinition.Boost.ConstantValue.Value = 0f;
		powerUpDefinition.Boost.ConstantValue.AggregateType = AggregateType.AddFinal;
	}
}
