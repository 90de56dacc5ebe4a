/*
 * Registers the crafting bonus percentage attribute definition in a game configuration when it is
 * missing. Three plug-ins with their own GUIDs share the abstract base and differ only in the data
 * initialization key they return, so the same update is offered for each of those data
 * initializations. The base checks the configured attributes by Id before creating the definition
 * through the context, so a repeated run adds no second copy.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

[PlugIn]
[Display(
    Name = nameof(PlugInResources.AddCraftingBonusPercentageAttributePlugInBase_Name),
    Description = nameof(PlugInResources.AddCraftingBonusPercentageAttributePlugInBase_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("FCE91EF8-8195-47C1-894F-1C383001F2F3")]
public class AddCraftingBonusPercentageAttributePlugIn075() : AddCraftingBonusPercentageAttributePlugInBase
{
    public override string DataInitializationKey
    {
        get
        {
            return Version075.DataInitialization.Id;
        }
    }
}

[PlugIn]
[Display(
    Name = nameof(PlugInResources.AddCraftingBonusPercentageAttributePlugInBase_Name),
    Description = nameof(PlugInResources.AddCraftingBonusPercentageAttributePlugInBase_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("9C6D1732-EA73-497C-9CD1-029ECEC644F4")]
public class AddCraftingBonusPercentageAttributePlugIn095D() : AddCraftingBonusPercentageAttributePlugInBase
{
    public override string DataInitializationKey
    {
        get
        {
            return Version095d.DataInitialization.Id;
        }
    }
}

/// <summary>
/// Holds all of the update logic; the derived plug-ins supply only DataInitializationKey and need
/// no other override.
/// </summary>
public abstract class AddCraftingBonusPercentageAttributePlugInBase : UpdatePlugInBase
{
    public override string Name => PlugInResources.AddCraftingBonusPercentageAttributePlugInBase_Name;

    public override string Description => PlugInResources.AddCraftingBonusPercentageAttributePlugInBase_Description;

    public override bool IsMandatory => true;

    public override DateTime CreatedAt => new DateTime(2026, 10, 24, 18, 0, 0, DateTimeKind.Utc);

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // True when no configured attribute has this Id, meaning the attribute is still missing;
        // on an empty attribute list All returns true, so the definition gets added.
        var craftingBonusPercentage = gameConfiguration.Attributes
            .All(a => a.Id != Stats.CraftingBonusPercentage.Id);

        if (craftingBonusPercentage)
        {
            // The new definition takes its Id, designation and description from
            // Stats.CraftingBonusPercentage and is then appended to the configuration's attribute
            // list.
            var definition = context.CreateNew<AttributeSystem.AttributeDefinition>(
                Stats.CraftingBonusPercentage.Id,
                Stats.CraftingBonusPercentage.Designation,
                Stats.CraftingBonusPercentage.Description);

            gameConfiguration.Attributes.Add(definition);
        }

        return ValueTask.CompletedTask;
    }
}

[PlugIn]
[Display(
    Name = nameof(PlugInResources.AddCraftingBonusPercentageAttributePlugInBase_Name),
    Description = nameof(PlugInResources.AddCraftingBonusPercentageAttributePlugInBase_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("65315056-6F68-487B-8FBC-0E65F96F30EE")]
public class AddCraftingBonusPercentageAttributePlugInSeason6() : AddCraftingBonusPercentageAttributePlugInBase
{
    public override string DataInitializationKey
    {
        get
        {
            return VersionSeasonSix.DataInitialization.Id;
        }
    }
}
