namespace RENVOLOR.GameLogic.PlugIns.BuildCalculator;

/// <summary>
/// Input for the build-calculator plugin. Carries the character's class, level, leadership and base stats plus a list of equipped items.
/// </summary>
public sealed class BuildCalculatorInput
{
	/// <summary>
	/// Zero-based class number.
	/// </summary>
	public byte ClassNumber { get; set; }

	/// <summary>
	/// Character level.
	/// </summary>
	public int Level { get; set; } = 1;

	/// <summary>
	/// Master level.
	/// </summary>
	public int MasterLevel { get; set; }

	/// <summary>
	/// Leadership attribute.
	/// </summary>
	public int Leadership { get; set; }

	/// <summary>
	/// Base Strength before item bonuses.
	/// </summary>
	public int Strength { get; set; } = 28;

	/// <summary>Base Agility before item bonuses.</summary>
	public int Agility { get; set; } = 20;

	/// <summary>Base Vitality before item bonuses.</summary>
	public int Vitality { get; set; } = 25;

	/// <summary>Base Energy before item bonuses.</summary>
	public int Energy { get; set; } = 10;

	/// <summary>
	/// Equipped items.
	/// </summary>
	public System.Collections.Generic.List<BuildCalculatorItemInput> Items { get; set; } = new();
}
