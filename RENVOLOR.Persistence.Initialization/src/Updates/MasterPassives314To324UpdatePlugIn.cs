/*
 * Makes sure the MasterSkillValue attribute exists in the configuration, then lets
 * SkillsInitializer add the Season 6 rank 6 to 9 passive master skills that are missing. The
 * method only prepares the attribute and delegates. AddMissingSeasonSixRankSixToNinePassives
 * decides which skills and power-ups are added.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Registers the Season 6 rank 6-9 passive master skills and their power-ups on databases
/// that were initialized before those passives existed.
/// </summary>
[PlugIn]
[Display(
	Name = nameof(PlugInResources.MasterPassives314To324UpdatePlugIn_Name),
	Description = nameof(PlugInResources.MasterPassives314To324UpdatePlugIn_Description),
	ResourceType = typeof(PlugInResources))]
[Guid("7F3E21B8-4C9A-4E75-9A1D-6C2B8E5F3042")]
public class MasterPassives314To324UpdatePlugIn : UpdatePlugInBase
{
	public override string DataInitializationKey => DataInitialization.Id;

	public override string Name => "Season 6: Rank 6-9 master passives";

	public override string Description
		=> "Adds the Season 6 rank 6-9 passive master skills with passive power-ups.";

	public override bool IsMandatory => true;

	public override DateTime CreatedAt => new(2026, 11, 26, 10, 30, 0, DateTimeKind.Utc);

	/// <summary>
	/// Both dependencies are named by the Guid attribute values of the two update classes, read
	/// through Type.GUID.
	/// </summary>
	public override IEnumerable<UpdateDependency> DependsOn =>
	[
		typeof(MasterTreeRanksAndLinksUpdatePlugIn).GUID,
		typeof(AddMasterSkillPassivePowerUpsPlugIn).GUID
	];

	protected override ValueTask ApplyAsync(
		IContext context,
		GameConfiguration gameConfiguration)
	{
		// The attribute is matched by Id, so one that is already present is not duplicated. It is
		// created with the Id, designation and description of Stats.MasterSkillValue before the
		// initializer runs.
		if (gameConfiguration.Attributes.All(a => a.Id != Stats.MasterSkillValue.Id))
		{
			AttributeDefinition attribute = context.CreateNew<AttributeDefinition>(
				Stats.MasterSkillValue.Id,
				Stats.MasterSkillValue.Designation,
				Stats.MasterSkillValue.Description);
			gameConfiguration.Attributes.Add(attribute);
		}

		new SkillsInitializer(context, gameConfiguration).AddMissingSeasonSixRankSixToNinePassives();
		return ValueTask.CompletedTask;
	}
}
