namespace RENVOLOR.Persistence.Initialization.Updates.SeasonNine;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.PlugIns;

/// <summary>
/// The slice of the Season 9 master tree that only the Season 9 tree grants:
/// Cast Invincibility (Blade Master / Grand Master / High Elf) and the wing
/// absorption nodes 321/374/409.
/// </summary>
[PlugInAttribute]
[Display(
	Name = PlugInName,
	Description = PlugInDescription)]
[Guid("0263046D-8637-454F-9922-91170D18B2DD")]
public class SeasonNineMasterTreeUpdatePlugIn : SeasonNineUpdatePlugInBase
{
	/// <summary>
	/// Kept as a const so the Display attribute, which needs a compile-time value, and the Name
	/// override show the same text.
	/// </summary>
	internal const string PlugInName = "Season 9: master tree nodes of the Season 9 tree";
	/// <summary>
	/// Shared by the Display attribute and the Description override for the same reason as the
	/// name.
	/// </summary>
	internal const string PlugInDescription = "Adds Cast Invincibility (Blade Master, Grand Master, High Elf) and the wing absorption nodes 321/374/409, which only the Season 9 tree has.";

	/// <summary>
	/// Initializes a new instance.
	/// </summary>
	public SeasonNineMasterTreeUpdatePlugIn()
	{
	}

	/// <summary>
	/// Initializes a new instance with a custom <c>SeedSeasonNine</c> check,
	/// for tests.
	/// </summary>
	/// <param name="isSeasonNine">Reports whether Season 9 is seeded.</param>
	internal SeasonNineMasterTreeUpdatePlugIn(Func<bool> isSeasonNine)
		: base(isSeasonNine)
	{
	}

	/// <inheritdoc/>
	public override string Name => PlugInName;

	/// <inheritdoc/>
	public override string Description => PlugInDescription;

	/// <inheritdoc/>
	public override DateTime CreatedAt => new(2026, 12, 4, 12, 20, 0, DateTimeKind.Utc);

	/// <summary>
	/// This step runs after <see cref="MasterTreeRealmUpdatePlugIn"/>.
	/// </summary>
	public override IEnumerable<UpdateDependency> DependsOn => [
		typeof(MasterTreeRealmUpdatePlugIn).GUID];

	/// <inheritdoc/>
	protected override ValueTask ApplySeasonNineAsync(IContext context, GameConfiguration gameConfiguration)
	{
		// All work happens in this synchronous call on the given configuration, so nothing is
		// awaited.
		new SkillsInitializer(context, gameConfiguration).AddSeasonNineMasterPassives();
		// The work is already done, so a completed ValueTask is returned without allocating a
		// task.
		return ValueTask.CompletedTask;
	}
}
