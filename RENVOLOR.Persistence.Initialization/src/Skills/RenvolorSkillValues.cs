/*
 * Holds fixed balance numbers and writes them onto an already built game configuration. Apply sets
 * skill attack damage, the constant boosts of chosen magic-effect power-ups, the per-energy factor
 * of the forest blessing heal, and the kill and jewel counts of the trial quests. It only edits
 * entities it finds by number or attribute id and creates none, so anything missing is skipped
 * rather than added.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.Persistence.Initialization.Skills;

/// <summary>
/// Skill damage values and magic effect boost values.
/// </summary>
internal static class RenvolorSkillValues
{
	/// <summary>
	/// Keyed by skill number. Apply casts each key to short to compare with Skill.Number, and a
	/// skill not found in the configuration is left out.
	/// </summary>
	internal static IReadOnlyDictionary<SkillNumber, int> Damage { get; } = new Dictionary<SkillNumber, int>
	{
		[SkillNumber.EarthSplitter] = 108,
		[SkillNumber.BloodSlash] = 72,
		[SkillNumber.KnightCharge] = 144,
		[SkillNumber.IceDragon] = 90,
		[SkillNumber.MeteorRain] = 48,
		[SkillNumber.ThunderCage] = 72,
		[SkillNumber.PhoenixArrow] = 84,
		[SkillNumber.FrostArrowRain] = 66,
		[SkillNumber.ChainLightningBlade] = 96,
		[SkillNumber.FlameWhirl] = 120,
		[SkillNumber.HeavenSword] = 156,
		[SkillNumber.ShadowRavens] = 102,
		[SkillNumber.EarthStomp] = 132,
		[SkillNumber.RoyalBeam] = 192,
		[SkillNumber.PoisonSoul] = 60,
		[SkillNumber.SoulDrain] = 84,
		[SkillNumber.DragonFist] = 108,
		[SkillNumber.WhirlKicks] = 36,
		[SkillNumber.QuakeFist] = 180
	};

	internal const float IronGuardDamageReceived = 0.76f;
	internal const float ManaShieldDamageDecrement = 0.36f;
	internal const float ForestBlessingHealthPerTick = 36f;
	internal const float ForestBlessingHealthPerEnergy = 0.06f;
	internal const float TwinPowerDamage = 1.12f;
	internal const float WarCommandSpeed = 24f;
	internal const float WeakeningCurseDefense = 0.76f;
	internal const float IronBodyDefense = 1.24f;
	internal const float IronBodyReflection = 0.12f;
	/// <summary>
	/// Apply writes these to the trial quests. RenvolorTrialQuestsInitializer seeds its own
	/// RequiredKills and RequiredJewels, and these values replace them.
	/// </summary>
	internal const int TrialRequiredKills = 200;
	internal const int TrialRequiredJewels = 5;

	/// <summary>
	/// One entry per effect and target attribute, so war command and iron body each appear twice,
	/// once per attribute they boost. Every matching power-up gets its constant replaced.
	/// </summary>
	internal static IReadOnlyList<(
		MagicEffectNumber Effect,
		AttributeDefinition Target,
		float Boost
	)> EffectValues { get; } =
	[
		(MagicEffectNumber.RenvolorIronGuard, Stats.DamageReceiveDecrement, IronGuardDamageReceived),
		(
			MagicEffectNumber.RenvolorManaShield,
			Stats.SoulBarrierReceiveDecrement,
			ManaShieldDamageDecrement
		),
		(
			MagicEffectNumber.ForestBlessing,
			Stats.HealthRecoveryAbsolute,
			ForestBlessingHealthPerTick
		),
		(MagicEffectNumber.RenvolorTwinPower, Stats.AttackDamageIncrease, TwinPowerDamage),
		(MagicEffectNumber.RenvolorWarCommand, Stats.AttackSpeed, WarCommandSpeed),
		(MagicEffectNumber.RenvolorWarCommand, Stats.MagicSpeed, WarCommandSpeed),
		(MagicEffectNumber.RenvolorWeakeningCurse, Stats.DefenseDecrement, WeakeningCurseDefense),
		(MagicEffectNumber.RenvolorIronBody, Stats.DefenseFinal, IronBodyDefense),
		(MagicEffectNumber.RenvolorIronBody, Stats.DamageReflection, IronBodyReflection)
	];

	internal static void Apply(GameConfiguration gameConfiguration)
	{
		foreach (var (number, damage) in Damage)
		{
			var skill = gameConfiguration.Skills.FirstOrDefault(s => s.Number == (short)number);
			if (skill != null)
				skill.AttackDamage = damage;
		}

		foreach (var (effectNumber, attribute, boost) in EffectValues)
		{
			foreach (
				var powerUp in FindPowerUps(gameConfiguration, effectNumber, attribute)
			)
			{
				// Only the constant is replaced. Aggregate type, cap and related energy values
				// stay as the effect initializer set them.
				powerUp.Boost.ConstantValue.Value = boost;
			}
		}

		foreach (
			var powerUp in FindPowerUps(
				gameConfiguration,
				MagicEffectNumber.ForestBlessing,
				Stats.HealthRecoveryAbsolute
			)
		)
		{
			// Only relationships fed by total energy are rescaled, matched by attribute id. A
			// forest blessing power-up without such a relationship keeps the constant from the
			// pass above and gets no energy term.
			foreach (
				var relationship in powerUp.Boost.RelatedValues.Where(r =>
					r.InputAttribute?.Id == Stats.TotalEnergy.Id
				)
			)
			{
				relationship.InputOperand = ForestBlessingHealthPerEnergy;
			}
		}

		// 0x101 equals ElfSoldierNumber, the trial quest giver. Returning here skips only the
		// trial step, since it comes last.
		var elfs = gameConfiguration.Monsters.FirstOrDefault(m => m.Number == 0x101);
		if (elfs == null)
			return;

		foreach (
			var quest in elfs.Quests.Where(q => q.Group == (short)RenvolorTrialQuestsInitializer.TrialQuestGroup)
		)
		{
			foreach (var kill in quest.RequiredMonsterKills)
			{
				kill.MinimumNumber = TrialRequiredKills;
			}

			// Only the Jewel of Chaos requirement is changed; other required items keep their
			// counts.
			foreach (
				var jewel in quest.RequiredItems.Where(RenvolorTrialQuestsInitializer.IsJewelOfChaos)
			)
			{
				jewel.MinimumNumber = TrialRequiredJewels;
			}
		}
	}

	/// <summary>
	/// Yields every power-up of every effect with the given number whose target attribute has the
	/// same id. Power-ups with no target or no Boost are excluded, so callers can use Boost
	/// directly. The query is lazy and reads the configuration when it is enumerated.
	/// </summary>
	private static IEnumerable<RENVOLOR.DataModel.Attributes.PowerUpDefinition> FindPowerUps(
		GameConfiguration gameConfiguration,
		MagicEffectNumber effectNumber,
		AttributeDefinition attribute
	) =>
		gameConfiguration
			.MagicEffects.Where(e => e.Number == (short)effectNumber)
			.SelectMany(e => e.PowerUpDefinitions)
			.Where(p => p.TargetAttribute?.Id == attribute.Id && p.Boost != null);
}
