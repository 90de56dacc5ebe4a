/*
 * Raises the values of monster 275 to the suite values by handing a fixed list of changes to
 * MonsterValuesUpdatePlugInBase through Changes. The class holds no logic of its own. Name,
 * Description and the list are constants or static, and CreatedAt builds the same UTC timestamp on
 * every call.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Kundun (Kalima 7): 5 million health and the other values of the Season 6/9 server suites.
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("F2D8C9D9-DB78-4F69-9A7A-1F3E8D9BD2D5")]
public class KundunFromSuitesUpdatePlugIn : MonsterValuesUpdatePlugInBase
{
	internal const string PlugInName = "Kundun as in the suites";
	internal const string PlugInDescription = "Kundun (Kalima 7): 5,000,000 health and the other values of the Season 6/9 server suites.";

	public override string Name { get; } = PlugInName;
	public override string Description { get; } = PlugInDescription;
	public override DateTime CreatedAt => new DateTime(2026, 11, 21, 16, 10, 0, DateTimeKind.Utc);
	public override IReadOnlyList<MonsterValueChange> Changes { get; } = ChangeList;

	/// <summary>
	/// All 15 entries target monster 275. The fourth argument is the new value, as the health entry
	/// shows with 5000000 against the described 5,000,000, and the third argument is below it in
	/// every entry. ChangeList is internal and static, so other code in the assembly can read the
	/// same list that Changes returns.
	/// </summary>
	internal static IReadOnlyList<MonsterValueChange> ChangeList { get; } = new[]
	{
		new MonsterValueChange(275, MonsterValue.Level, 140, 147),
		new MonsterValueChange(275, MonsterValue.MaximumHealth, 140000, 5000000),
		new MonsterValueChange(275, MonsterValue.MinimumDamage, 1070, 2000),
		new MonsterValueChange(275, MonsterValue.MaximumDamage, 1105, 2500),
		new MonsterValueChange(275, MonsterValue.Defense, 892, 1500),
		new MonsterValueChange(275, MonsterValue.AttackRate, 1200, 2000),
		new MonsterValueChange(275, MonsterValue.DefenseRate, 450, 1000),
		new MonsterValueChange(275, MonsterValue.IceResistance, 60, 100),
		new MonsterValueChange(275, MonsterValue.PoisonResistance, 60, 254),
		new MonsterValueChange(275, MonsterValue.LightningResistance, 60, 100),
		new MonsterValueChange(275, MonsterValue.FireResistance, 60, 100),
		new MonsterValueChange(275, MonsterValue.AttackRange, 10, 15),
		new MonsterValueChange(275, MonsterValue.ViewRange, 7, 10),
		new MonsterValueChange(275, MonsterValue.AttackDelay, 1700, 2000),
		new MonsterValueChange(275, MonsterValue.RespawnDelay, 10800, 43200)
	};
}
