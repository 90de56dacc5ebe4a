/*
 * Adds level, energy and vitality requirements to a fixed set of items in the game configuration.
 * CreateRequirements builds the table once into the static Requirements list. ApplyAsync walks
 * that list, finds each item by group and number, and uses a local function to add only the
 * requirements the item lacks. An item missing from the configuration is skipped, and a second run
 * changes nothing.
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
/// Level 380 for the 380 sets and the 380 weapons and shields; energy for the Destroy, Faith
/// and Hades gloves; and vitality 85 for the Phoenix Soul set.
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("5A0C7E93-2B64-4D18-8F5E-91C3A6D7B240")]
public class Level380ItemRequirementsUpdatePlugIn : UpdatePlugInBase
{
	internal const string PlugInName = "Requirements of the level 380 items (Season 6/9 server suites)";
	internal const string PlugInDescription = "Level 380 for the 380 sets, weapons and shields; energy for the Destroy, Faith and Hades gloves; vitality 85 for the Phoenix Soul set.";

	public override string Name { get; } = PlugInName;
	public override string Description { get; } = PlugInDescription;
	public override string DataInitializationKey => DataInitialization.Id;
	public override bool IsMandatory => true;
	public override DateTime CreatedAt => new DateTime(2026, 11, 21, 11, 0, 0, DateTimeKind.Utc);

	/// <summary>(group, number, level requirement, energy requirement, vitality requirement).</summary>
	internal static IReadOnlyList<(byte Group, short Number, int Level, int Energy, int Vitality)> Requirements { get; } = CreateRequirements();

	protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
	{
		foreach (var (group, number, level, energy, vitality) in Requirements)
		{
			// The first item with this group and number is used; an item that is not in this
			// configuration is skipped without error.
			ItemDefinition? item = gameConfiguration.Items.FirstOrDefault(i => i.Group == group && i.Number == number);
			if (item is null)
				continue;

			void AddIfMissing(AttributeDefinition attribute, int value)
			{
				// A zero in the table means no requirement for that attribute. An existing
				// requirement on the attribute is kept whatever its value, so a customized minimum
				// is never overwritten and no duplicate is added.
				if (value == 0 || item.Requirements.Any(r => r.Attribute == attribute))
					return;

				// The requirement is created through the context so it is stored with the
				// configuration, and GetPersistent replaces the static Stats attribute with the
				// configuration's own attribute object.
				AttributeRequirement requirement = context.CreateNew<AttributeRequirement>();
				requirement.Attribute = attribute.GetPersistent(gameConfiguration);
				requirement.MinimumValue = value;
				item.Requirements.Add(requirement);
			}

			AddIfMissing(Stats.Level, level);
			AddIfMissing(Stats.TotalEnergyRequirementValue, energy);
			AddIfMissing(Stats.TotalVitalityRequirementValue, vitality);
		}

		return ValueTask.CompletedTask;
	}

	private static List<(byte Group, short Number, int Level, int Energy, int Vitality)> CreateRequirements()
	{
		var requirements = new List<(byte Group, short Number, int Level, int Energy, int Vitality)>
		{
			// the weapons and the shields
			(2, 16, 380, 0, 0), (2, 17, 380, 0, 0),
			(4, 23, 380, 0, 0),
			(6, 17, 380, 0, 0), (6, 18, 380, 0, 0), (6, 19, 380, 0, 0), (6, 20, 380, 0, 0),
		};

		// the sets; the Destroy, Faith and Hades gloves need energy
		for (byte group = 7; group <= 11; group++)
		{
			// Groups 7 to 11 with numbers 45 to 52 give 40 pairs. Skipping group 7 numbers 47 and
			// 48 leaves 38, each with level 380.
			for (short number = 45; number <= 52; number++)
			{
				if (group == 7 && number is 47 or 48)
					continue;
				// Only group 10 gets energy, and only for numbers 48, 50 and 52. For example, (10,
				// 50) yields (10, 50, 380, 138, 0), while (10, 49) yields energy 0, so no energy
				// requirement is added for it.
				int energy = group == 10 ? number switch { 48 => 165, 50 => 138, 52 => 181, _ => 0 } : 0;
				requirements.Add((group, number, 380, energy, 0));
			}
		}

		// the Phoenix Soul set
		foreach (byte group in new byte[] { 7, 8, 9, 11 })
			requirements.Add((group, 73, 0, 0, 85));

		// The list holds seven weapon and shield entries, 38 set entries and four Phoenix Soul
		// entries, 49 in all. The Phoenix Soul entries carry level 0, so only their vitality 85
		// requirement is added.
		return requirements;
	}
}
