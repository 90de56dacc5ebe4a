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
///	The respawn times of monsters as found in the Season 6 and Season 9 server suites. 
/// </summary>
///
/// <remarks>
///	The UnKnight server suite was considered as a guideline whenever provided. Whenever the suite does not provide
///	a value, the RSTK was used as guideline. As a last resort, a valued deemend as "reasonable" was chosen.
/// </remarks>
#endregion
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
#region Metadata
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("543AA176-207D-4451-BB32-25A066B98619")]
#endregion
#endregion
#region Code
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
public class MonsterRespawnFromSuitesUpdatePlugIn : MonsterValuesUpdatePlugInBase
{
	#region Constants
	/// <summary>
	/// Kept const because attribute arguments must be compile-time constants. The Display attribute
	/// and the Name property read this same text.
	/// </summary>
	internal const string PlugInName = "Monster respawn times as in the suites";
	/// <summary>
	/// Shared in the same way by the Display attribute and Description, so a change here shows up
	/// in both.
	/// </summary>
	internal const string PlugInDescription = "The time until a killed monster comes back, as in the Season 6/9 server suites.";
	#endregion

	#region Abstract Implementation
	#region Metadata
	public override string Name { get => PlugInName; }
	public override string Description { get => PlugInDescription; }
	/// <summary>
	/// A fixed UTC instant rather than the current time, so every call returns the same value. It
	/// is ten minutes after the speeds-and-ranges plug-in's instant.
	/// </summary>
	public override DateTime CreatedAt => new DateTime(2026, 11, 21, 16, 40, 0, DateTimeKind.Utc);
	/// <summary>
	/// Hands out the single static list. No new list is built per call.
	/// </summary>
	public override IReadOnlyList<MonsterValueChange> Changes => ChangeList;
	#endregion

	#region Change Set
	#region Value
	/// <summary>
	/// One row per monster number and value kind. Monsters 361 to 364 also appear in the
	/// speeds-and-ranges plug-in, but only with other value kinds, so no pair is set by both
	/// plug-ins.
	/// </summary>
	internal static IReadOnlyList<MonsterValueChange> ChangeList { get; } = [
			#region Snips
			//	Two Membered Worm
			new (0,		MonsterValue.RespawnDelay,	3, 10),
			//	Zaco
			new (2,		MonsterValue.RespawnDelay,	3, 10),
			//	SkelBoss
			new(18,		MonsterValue.RespawnDelay,	10, 150),
			//	Raider
			new(19,		MonsterValue.RespawnDelay,	3, 10),
			//	Skull Soliders
			new(20,		MonsterValue.RespawnDelay,	3, 10),
			new(53,		MonsterValue.RespawnDelay,	600, 20),
			new(54,		MonsterValue.RespawnDelay,	600, 20),
			//	Skeleton
			new(71,		MonsterValue.RespawnDelay,	3, 10),
			//	Skull
			new(72,		MonsterValue.RespawnDelay,	3, 30),
			//	Worm
			new(74,		MonsterValue.RespawnDelay,	3, 10),
			//	Zombie
			new(75,		MonsterValue.RespawnDelay,	3, 30),
			//	Janitor
			new(77,		MonsterValue.RespawnDelay,	15, 150),
			//	Big Bird
			new(79,		MonsterValue.RespawnDelay,	600, 5),
			//	Thread Zombie
			new(80,		MonsterValue.RespawnDelay,	600, 15),
			//	Shadow Hunter
			new(81,		MonsterValue.RespawnDelay,	600, 8),
			//	Prisoner (White Clothes)
			new(82,		MonsterValue.RespawnDelay,	600, 70),
			//	Prisoner (Rainbow Clothes)
			new(83,		MonsterValue.RespawnDelay,	600, 70),
			//	ExecBoss
			new(361,	MonsterValue.RespawnDelay,	0, 10),		//	Dark Lord Gorium
			new(362,	MonsterValue.RespawnDelay,	0, 10),		//	Dark Lord Geraint
			new(363,	MonsterValue.RespawnDelay,	0, 10),		//	Dark Lord Vizen
			new(364,	MonsterValue.RespawnDelay,	0, 10),		//	Dark Lord Lasan
			#endregion
		];
	#endregion
	#endregion
	#endregion
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
#endregion
