/*
 * Declares a plug-in that holds a fixed set of monster speed and range changes and hands it to
 * MonsterValuesUpdatePlugInBase through the Changes property. The PlugIn, Display and Guid
 * attributes register the class, and Display reads the same name and description constants that
 * the Name and Description properties return. Each entry pairs a monster number with one
 * MonsterValue kind (move range, attack range, view range, move delay or attack delay) and two
 * numbers. A monster with several changed values gets one entry per kind, and no pair of monster
 * number and kind appears twice in the list.
 */
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// The monster updates PlugIns
/// </summary>
#region PlugIn Boilerplate
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
#region Class Documentation
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
/// <summary>
///	The speed amd range values of the monsters as found in the Season 6 and Season 9 server suites. 
/// </summary>
///
/// <remarks>
///	The conacatenation of UnKnight and Athena 1.0 server suites was considered as a guideline whenever provided. 
///	This list <b>should</b> be considered final.
/// </remarks>
#endregion
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
#region Metadata
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("9B8EF2C9-AE6E-4D12-96D4-02421BA3C1DC")]
#endregion
#endregion
#region Code
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
public class MonsterSpeedsAndRangesFromSuitesUpdatePlugIn : MonsterValuesUpdatePlugInBase
{
	#region Constants
	/// <summary>
	/// Shared by the Display attribute and the Name property, so editing it changes both the
	/// registered display name and the runtime name at once.
	/// </summary>
	internal const string PlugInName = "Monster speeds and ranges as in the suites";
	/// <summary>
	/// Used by both the Display attribute and the Description property, so the two always agree.
	/// </summary>
	internal const string PlugInDescription = "Move speed, attack speed, view range, attack range and move range of the monsters as in the Season 6/9 server suites.";
	#endregion

	#region Abstract Implementation
	#region Metadata
	/// <summary>
	/// Returns the constant rather than storing its own copy, so the attribute and the property
	/// cannot drift apart.
	/// </summary>
	public override string Name { get => PlugInName; }
	public override string Description { get => PlugInDescription; }
	/// <summary>
	/// Builds a new DateTime on every call, but always for the same UTC instant. That instant is
	/// ten minutes earlier than the one the respawn-times plug-in in this namespace returns.
	/// </summary>
	public override DateTime CreatedAt => new DateTime(2026, 11, 21, 16, 30, 0, DateTimeKind.Utc);
	/// <summary>
	/// Hands out the one static list, so every instance of this plug-in exposes the same entries.
	/// </summary>
	public override IReadOnlyList<MonsterValueChange> Changes => ChangeList;
	#endregion

	#region Change Set
	#region Value
	/// <summary>
	/// Entries are grouped under a comment naming the monster, and related numbers such as 386 to
	/// 399 share one group. A monster is split into one entry per kind, as with 294, which has a
	/// MoveDelay entry (500, 400) and an AttackDelay entry (2000, 1400). Range kinds use
	/// single-digit numbers, while delay kinds run from hundreds to a few thousand.
	/// </summary>
	internal static IReadOnlyList<MonsterValueChange> ChangeList { get; } = [
			#region Snips
			//	Ghost Knight [sic]
			new(86,		MonsterValue.AttackRange,	4, 1),
			//	Red Peeler
			new(89,		MonsterValue.AttackDelay,	1800, 1600),
			new(135,	MonsterValue.AttackDelay,	1400, 2200),
			new(136,	MonsterValue.AttackDelay,	1400, 1500),
			new(137,	MonsterValue.AttackDelay,	1600, 1800),
			//	Round Zombie
			new(144,	MonsterValue.MoveRange,		2, 3),
			new(146,	MonsterValue.AttackRange,	2, 6),
			//	Zombie Ghost
			new(294,	MonsterValue.MoveDelay,		500, 400),
			new(294,	MonsterValue.AttackDelay,	2000, 1400),
			//	Big Bird's Brain
			new(348,	MonsterValue.MoveRange,		0, 6),
			//	Surveillance Camera #1
			new(355,	MonsterValue.AttackRange,	1, 4),
			new(355,	MonsterValue.ViewRange,		7, 5),
			//	Dark Lord Gorium
			new(361,	MonsterValue.MoveRange,		3, 6),
			new(361,	MonsterValue.AttackRange,	5, 2),
			new(361,	MonsterValue.ViewRange,		9, 7),
			new(361,	MonsterValue.MoveDelay,		400, 700),
			new(361,	MonsterValue.AttackDelay,	1600, 1700),
			//	Dark Lord Geraint
			new(362,	MonsterValue.MoveRange,		3, 6),
			new(362,	MonsterValue.AttackRange,	5, 3),
			new(362,	MonsterValue.ViewRange,		8, 7),
			new(362,	MonsterValue.MoveDelay,		400, 700),
			new(362,	MonsterValue.AttackDelay,	1600, 1700),
			//	Dark Lord Vizen
			new(363,	MonsterValue.MoveRange,		3, 6),
			new(363,	MonsterValue.AttackRange,	5, 3),
			new(363,	MonsterValue.ViewRange,		8, 7),
			new(363,	MonsterValue.MoveDelay,		400, 700),
			new(363,	MonsterValue.AttackDelay,	1600, 1700),
			//	Dark Lord Lasan
			new(364,	MonsterValue.AttackRange,	6, 1),
			new(364,	MonsterValue.ViewRange,		9, 7),
			new(364,	MonsterValue.MoveDelay,		400, 500),
			new(364,	MonsterValue.AttackDelay,	2000, 1500),
			//	Fearling
			new(386,	MonsterValue.MoveRange,		3, 4),
			new(387,	MonsterValue.MoveRange,		3, 4),
			new(388,	MonsterValue.MoveRange,		3, 5),
			new(389,	MonsterValue.MoveRange,		3, 4),
			new(390,	MonsterValue.MoveRange,		3, 4),
			new(391,	MonsterValue.MoveRange,		3, 5),
			new(392,	MonsterValue.MoveRange,		3, 4),
			new(393,	MonsterValue.MoveRange,		3, 4),
			new(394,	MonsterValue.MoveRange,		3, 5),
			new(395,	MonsterValue.MoveRange,		3, 4),
			new(396,	MonsterValue.MoveRange,		3, 4),
			new(397,	MonsterValue.MoveRange,		3, 5),
			new(398,	MonsterValue.MoveRange,		3, 4),
			new(399,	MonsterValue.MoveRange,		3, 4),
			//	Arachnoid
			new(409,	MonsterValue.AttackDelay,	1700, 1500),
			new(410,	MonsterValue.AttackDelay,	1700, 1500),
			new(411,	MonsterValue.AttackDelay,	1700, 1500),
			//	Gigantic
			new(436,	MonsterValue.AttackRange,	7, 4),
			new(436,	MonsterValue.MoveDelay,		700, 500),
			new(436,	MonsterValue.AttackDelay,	1700, 1500),
			//	Chaos Monster
			new(437,	MonsterValue.AttackRange,	4, 2),
			new(437,	MonsterValue.MoveDelay,		700, 500),
			new(437,	MonsterValue.AttackDelay,	1700, 1500),
			//	Surveillance Camera #2
			new(558,	MonsterValue.AttackDelay,	2550, 2500),
			new(559,	MonsterValue.AttackDelay,	2550, 2500),
			//	Golem II
			new(569,	MonsterValue.MoveDelay,		400, 900),
			//	Lupus the Cursed
			new(570,	MonsterValue.MoveDelay,		400, 900),
			//	Clocktower Tears
			new(571,	MonsterValue.MoveDelay,		400, 700),
			new(571,	MonsterValue.AttackDelay,	1500, 1800),
			//	Spirit of the Eruption
			new(573,	MonsterValue.MoveDelay,		400, 800),
			new(573,	MonsterValue.AttackDelay,	1500, 1700),
			//	Modeus
			new(574,	MonsterValue.MoveDelay,		400, 800),
			new(574,	MonsterValue.AttackDelay,	1500, 1700),
			#endregion
		];
	#endregion
	#endregion
	#endregion
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
#endregion
