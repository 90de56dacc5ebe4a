namespace RENVOLOR.GameLogic.PlugIns.BuildCalculator;

/// <summary>
/// The final per-character statistics produced by the build-calculator plugin.
/// </summary>
public sealed class BuildCalculatorResult
{
	/// <summary>Total strength.</summary>
	public int TotalStrength { get; set; }

	/// <summary>Total agility.</summary>
	public int TotalAgility { get; set; }

	/// <summary>Total vitality.</summary>
	public int TotalVitality { get; set; }

	/// <summary>Total energy.</summary>
	public int TotalEnergy { get; set; }

	/// <summary>Total leadership.</summary>
	public int TotalLeadership { get; set; }

	/// <summary>Minimum physical attack damage.</summary>
	public int MinPhysDmg { get; set; }

	/// <summary>Maximum physical attack damage.</summary>
	public int MaxPhysDmg { get; set; }

	/// <summary>Minimum wizard damage.</summary>
	public int MinWizDmg { get; set; }

	/// <summary>Maximum wizard damage.</summary>
	public int MaxWizDmg { get; set; }

	/// <summary>Minimum curse damage.</summary>
	public int MinCurseDmg { get; set; }

	/// <summary>Maximum curse damage.</summary>
	public int MaxCurseDmg { get; set; }

	/// <summary>Defense base.</summary>
	public int DefenseBase { get; set; }

	/// <summary>PvM defense.</summary>
	public int DefensePvm { get; set; }

	/// <summary>PvP defense.</summary>
	public int DefensePvp { get; set; }

	/// <summary>PvM defense rate.</summary>
	public int DefenseRatePvm { get; set; }

	/// <summary>PvP defense rate.</summary>
	public int DefenseRatePvp { get; set; }

	/// <summary>PvM attack rate.</summary>
	public int AttackRatePvm { get; set; }

	/// <summary>PvP attack rate.</summary>
	public int AttackRatePvp { get; set; }

	/// <summary>Attack speed.</summary>
	public int AttackSpeed { get; set; }

	/// <summary>Magical (spell) speed.</summary>
	public int MagicSpeed { get; set; }

	/// <summary>Maximum HP.</summary>
	public int MaximumHealth { get; set; }

	/// <summary>Maximum mana.</summary>
	public int MaximumMana { get; set; }

	/// <summary>Maximum SD.</summary>
	public int MaximumShield { get; set; }

	/// <summary>Maximum ability.</summary>
	public int MaximumAbility { get; set; }

	/// <summary>Critical-damage chance, in percent.</summary>
	public double CriticalDamageChancePct { get; set; }

	/// <summary>Excellent-damage chance, in percent.</summary>
	public double ExcellentDamageChancePct { get; set; }

	/// <summary>Class display name for logging and tests.</summary>
	public string ClassName { get; set; } = string.Empty;
}
