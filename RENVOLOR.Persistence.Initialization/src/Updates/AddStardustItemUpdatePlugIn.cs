/*
 * Adds item definition 14:153, named from ItemNames.Stardust, unless an item with that group and
 * number already exists. The new item is a 1 by 1 item that monsters do not drop, with durability
 * 1 and value 60. Its Guid is derived from its group and number before it is added to the
 * configuration's items.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adds the stardust item which is referenced in the game's item list.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.AddStardustItemUpdatePlugIn_Name),
    Description = nameof(PlugInResources.AddStardustItemUpdatePlugIn_Description),
    ResourceType = typeof(Properties.PlugInResources))]
[Guid("24D673FF-7089-4E8E-824D-74A9476788A5")]
public class AddStardustItemUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Add Stardust Item";
    internal const string PlugInDescription = "This update adds the Stardust item (14:153), which the game's item list has.";

    private const byte ItemGroup = 14;
    private const short ItemNumber = 153;

    public override string Name => PlugInName;
    public override string Description => PlugInDescription;
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;
    public override bool IsMandatory => true;
    public override DateTime CreatedAt => new DateTime(2026, 11, 20, 0, 0, 0, DateTimeKind.Utc);

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // Presence is judged by group and number alone, so an existing 14:153 with any name or
        // settings counts as present and is not changed.
        bool exists = gameConfiguration.Items.Any(item => item.Group == ItemGroup && item.Number == ItemNumber);
        if (exists)
        {
            return ValueTask.CompletedTask;
        }

        // The definition is created through the context and only becomes part of the configuration
        // at the Add below.
        ItemDefinition item = context.CreateNew<ItemDefinition>();
        item.Name = LocalizedStringResourceExtensions.FromResource(() => ItemNames.Stardust);
        item.Number = ItemNumber;
        item.Group = ItemGroup;
        item.DropLevel = 0;
        item.DropsFromMonsters = false;
        item.Durability = 1;
        item.Width = 1;
        item.Height = 1;
        item.Value = 60;

        // SetGuid receives item.Group and item.Number, so it must run after both are assigned;
        // earlier, it would get their default values.
        item.SetGuid(item.Group, item.Number);
        gameConfiguration.Items.Add(item);

        return ValueTask.CompletedTask;
    }
}
