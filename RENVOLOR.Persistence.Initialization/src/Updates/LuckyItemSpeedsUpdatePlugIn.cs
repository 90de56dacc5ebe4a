/*
 * Gives twelve items a base attack speed or walk speed power-up taken from the static Speeds
 * table. ApplyAsync only delegates to AddMissingSpeeds, which is internal and static so it can
 * also be called outside the update. That method looks up each item by group and number, picks the
 * attribute from the group, and adds a power-up only where the item has none for that attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// The lucky gloves get the attack speed and the lucky boots get the walk speed, unless they
/// already have one.
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("6E1D9A37-C2F8-4B05-9374-A1B8E50D6F29")]
public class LuckyItemSpeedsUpdatePlugIn : UpdatePlugInBase
{
	internal const string PlugInName = "Speeds of the lucky gloves and boots (Season 6/9 server suites)";
	internal const string PlugInDescription = "The lucky gloves get their attack speed and the lucky boots their walk speed, unless they have one.";

	public override string Name { get; } = PlugInName;
	public override string Description { get; } = PlugInDescription;
	public override string DataInitializationKey => DataInitialization.Id;
	public override bool IsMandatory => true;
	public override DateTime CreatedAt => new DateTime(2026, 11, 21, 16, 30, 0, DateTimeKind.Utc);

	/// <summary>(group, number, speed).</summary>
	internal static IReadOnlyList<(byte Group, short Number, int Speed)> Speeds { get; } = new[]
	{
		// the lucky gloves
		((byte)10, (short)62, 10), ((byte)10, (short)63, 8), ((byte)10, (short)65, 6), ((byte)10, (short)66, 6),
		((byte)10, (short)67, 6), ((byte)10, (short)68, 6), ((byte)10, (short)70, 8), ((byte)10, (short)71, 6),
		// the lucky boots
		((byte)11, (short)62, 8), ((byte)11, (short)64, 8), ((byte)11, (short)67, 2), ((byte)11, (short)71, 2)
	};

	internal static void AddMissingSpeeds(IContext context, GameConfiguration gameConfiguration)
	{
		foreach (var (group, number, speed) in Speeds)
		{
			ItemDefinition? item = gameConfiguration.Items.FirstOrDefault(i => i.Group == group && i.Number == number);
			if (item is null)
				continue;

			// Group 10 entries get AttackSpeedAny, and every other entry, which in this table
			// means group 11, gets WalkSpeed.
			var attribute = group == 10 ? Stats.AttackSpeedAny : Stats.WalkSpeed;
			// Any existing power-up on the attribute counts, whatever its value, so configured
			// speeds are kept and repeated runs add nothing.
			if (item.BasePowerUpAttributes.Any(p => p.TargetAttribute == attribute))
				continue;

			// The power-up is created through the context so it is stored with the configuration,
			// and GetPersistent resolves the static attribute to the configuration's instance.
			ItemBasePowerUpDefinition powerUp = context.CreateNew<ItemBasePowerUpDefinition>();
			powerUp.TargetAttribute = attribute.GetPersistent(gameConfiguration);
			powerUp.BaseValue = speed;
			// The table value is added with AddRaw; for example, the entry (11, 67, 2) gives that
			// boot a walk speed of 2.
			powerUp.AggregateType = AggregateType.AddRaw;
			item.BasePowerUpAttributes.Add(powerUp);
		}
	}

	protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
	{
		AddMissingSpeeds(context, gameConfiguration);
		return ValueTask.CompletedTask;
	}
}
