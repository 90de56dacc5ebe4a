/*
 * Registers magic effect 153 (0x99) under its own number and name, taking its remaining values
 * from effect 131 (0x83) through CopyMagicEffectValues; effect 154 in turn copies from this one.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Properties;

namespace RENVOLOR.Persistence.Initialization.Skills;

/// <summary>
/// Increase block power-up magic effect 153: copies the values of effect 131 (separate effect id).
/// </summary>
public class IncreaseBlockPowerUpEffectInitializer : InitializerBase
{
	public IncreaseBlockPowerUpEffectInitializer(
		IContext context,
		GameConfiguration gameConfiguration
	)
		: base(context, gameConfiguration) { }

	public override void Initialize()
	{
		var effect = Context.CreateNew<MagicEffectDefinition>();

		GameConfiguration.MagicEffects.Add(effect);
		effect.Number = 0x99;
		effect.Name = LocalizedStringResourceExtensions.FromResource(() => MagicEffectNames.IncreaseBlockPowerUpSkillEffect);
		CopyMagicEffectValues(effect, 0x83);
	}
}
