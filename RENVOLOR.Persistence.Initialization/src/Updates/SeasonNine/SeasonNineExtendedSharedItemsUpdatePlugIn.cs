/*
 * Updates item definitions in the game configuration for the Season Nine update: one item's drop
 * level and the durability of a run of five items. Each item is looked up in
 * gameConfiguration.Items by group and number, and an item that is not found is skipped. A value
 * is replaced only while it still holds the old default, so values set by other means are kept and
 * running the step again changes nothing. The work is synchronous and ends in a completed
 * ValueTask.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates.SeasonNine;

/// <summary>
/// Sets the Season Nine drop level of the sphere item (level 132)
/// and defaults the durability of the items in group 13, numbers
/// 54-58, to 10.
/// </summary>
[PlugIn]
[Display(
	Name = nameof(PlugInResources.SeasonNineExtendedSharedItemsUpdatePlugIn_Name),
	Description = nameof(PlugInResources.SeasonNineExtendedSharedItemsUpdatePlugIn_Description),
	ResourceType = typeof(PlugInResources))]
[Guid("B8E3A91C-4D72-4F5A-9E18-3C6F2A7D9E02")]
public class SeasonNineExtendedSharedItemsUpdatePlugIn : SeasonNineUpdatePlugInBase
{
	// Sphere (group 12, number 73).
	private const byte SphereFourGroup = 12;
	private const short SphereFourNumber = 73;
	private const byte OldSphereFourDropLevel = 0;
	/// <summary>
	/// Written only over a drop level that is still 0; any other value is left alone.
	/// </summary>
	private const byte SeasonNineSphereFourDropLevel = 132;

	// Items of group 13, numbers 54-58.
	private const byte FruitGroup = 13;
	private const short FirstResetFruitNumber = 54;
	private const short LastResetFruitNumber = 58;
	private const byte OldResetFruitDurability = 100;
	/// <summary>
	/// Durability 100 or 0 becomes 10, while 10 or, say, 50 stays unchanged.
	/// </summary>
	private const byte SeasonNineResetFruitDurability = 10;

	/// <summary>
	/// Initializes a new instance of the <see cref="SeasonNineExtendedSharedItemsUpdatePlugIn"/> class.
	/// </summary>
	public SeasonNineExtendedSharedItemsUpdatePlugIn()
	{
	}

	/// <summary>
	/// Passes the predicate through to the base class constructor.
	/// </summary>
	internal SeasonNineExtendedSharedItemsUpdatePlugIn(Func<bool> isSeasonNine) : base(isSeasonNine)
	{
	}
	/// <inheritdoc />
	public override string Name => PlugInResources.SeasonNineExtendedSharedItemsUpdatePlugIn_Name;
	/// <inheritdoc />
	public override string Description => PlugInResources.SeasonNineExtendedSharedItemsUpdatePlugIn_Description;
	/// <inheritdoc />
	public override DateTime CreatedAt => new(2026, 11, 26, 8, 30, 0, DateTimeKind.Utc);
	/// <inheritdoc />
	protected override ValueTask ApplySeasonNineAsync(IContext context, GameConfiguration gameConfiguration)
	{
		var sphere = gameConfiguration.Items.FirstOrDefault(
			item => item.Group == SphereFourGroup && item.Number == SphereFourNumber);
		// A null result means the configuration has no group 12, number 73 item, so nothing is
		// set.
		if (sphere is not null && sphere.DropLevel == OldSphereFourDropLevel)
			sphere.DropLevel = SeasonNineSphereFourDropLevel;

		// The bounds are inclusive, so numbers 54, 55, 56, 57 and 58 are visited. The loop
		// variable is a short to match the constant type.
		for (short number = FirstResetFruitNumber; number <= LastResetFruitNumber; number++)
		{
			var fruit = gameConfiguration.Items.FirstOrDefault(
				item => item.Group == FruitGroup && item.Number == number);
			// The pattern matches the old value 100 or an unset 0. Once set to 10, a later run no
			// longer matches.
			if (fruit is not null && fruit.Durability is OldResetFruitDurability or 0)
				fruit.Durability = SeasonNineResetFruitDurability;
		}

		// Nothing here is awaited, so the completed task is returned directly.
		return ValueTask.CompletedTask;
	}
}
