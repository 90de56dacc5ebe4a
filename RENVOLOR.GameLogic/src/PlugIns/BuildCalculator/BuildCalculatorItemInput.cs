namespace RENVOLOR.GameLogic.PlugIns.BuildCalculator;

/// <summary>
/// One equipped item for the build-calculator stat walk. Carries the equipment slot, item group/number, item level, option level, and the optional contribution flags.
/// </summary>
public sealed class BuildCalculatorItemInput
{
	/// <summary>
	/// Zero-based equipment slot index.
	/// </summary>
	public byte Slot { get; set; }

	/// <summary>
	/// Item group number.
	/// </summary>
	public byte Group { get; set; }

	/// <summary>
	/// Item number within <see cref="Group"/>.
	/// </summary>
	public short Number { get; set; }

	/// <summary>
	/// Item upgrade level.
	/// </summary>
	public byte Level { get; set; }

	/// <summary>
	/// Item option level.
	/// </summary>
	public byte OptionLevel { get; set; }

	/// <summary>
	/// True when the item carries a skill.
	/// </summary>
	public bool Skill { get; set; }

	/// <summary>
	/// True when the item carries luck.
	/// </summary>
	public bool Luck { get; set; }

	/// <summary>
	/// Bit-mask of the excellent options set on this item.
	/// </summary>
	public byte ExcellentOptions { get; set; }
}
