/*
 * Creates a set of jewelery item definitions, applies the shared item rules to them, and gives
 * each one the stat profile whose name the profile helper derives for it. It then links in-game
 * shop products that have no item yet to these items. ApplyAsync keeps this order because
 * AssignCashShopProducts searches only the newly created items by number. A fixed switch turns
 * each product sequence into an item number.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Persistence.Initialization.Items;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix.Items;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

[PlugIn]
[Display(
    Name = nameof(PlugInResources.AddCashShopJeweleryUpdatePlugIn_Name),
    Description = nameof(PlugInResources.AddCashShopJeweleryUpdatePlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("8F56AB54-3DC1-41A1-BA4A-D0446A69A502")]
public class AddCashShopJeweleryUpdatePlugIn() : UpdatePlugInBase
{
    public override string DataInitializationKey => DataInitialization.Id;

    public override string Name => PlugInResources.AddCashShopJeweleryUpdatePlugIn_Name;

    public override string Description => PlugInResources.AddCashShopJeweleryUpdatePlugIn_Description;

    public override bool IsMandatory => true;

    public override DateTime CreatedAt => new DateTime(2026, 11, 2, 16, 0, 0, DateTimeKind.Utc);

    public override IEnumerable<UpdateDependency> DependsOn =>
    [
        typeof(AddItemRuleFlagsPlugIn).GUID,
        typeof(AddItemStatProfilesUpdatePlugInSeasonSix).GUID
    ];

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        var jewelery = new Jewelery(context, gameConfiguration);
        var items = jewelery.CreateCashShopJewelery();

        ItemRules.Apply(items);

        foreach (var item in items)
        {
            var profileName = ItemStatProfiles.GetProfileName(item);

            // When no profile carries the derived name, FirstOrDefault yields null, so the item is
            // left with no stat profile.
            item.StatProfile = gameConfiguration.ItemStatProfiles.FirstOrDefault(
                profile => profile.Name == profileName);
        }

        AssignCashShopProducts(gameConfiguration, items);

        return ValueTask.CompletedTask;
    }

    private static void AssignCashShopProducts(
        GameConfiguration gameConfiguration,
        IReadOnlyList<ItemDefinition> addedItems)
    {
        var cashShopConfiguration = gameConfiguration.CashShopConfiguration;

        // Nothing is linked when there is no shop configuration, when it does not use the client
        // script, or when no items were created.
        if (cashShopConfiguration is null
            || !CashShopInitializer.UsesClientScript(cashShopConfiguration)
            || addedItems.Count == 0)
        {
            return;
        }

        // Flattens every package into its products and keeps only those still lacking an item
        // definition, so earlier links are never overwritten.
        foreach (var product in cashShopConfiguration.Packages
            .SelectMany(package => package.Products)
            .Where(product => product.ItemDefinition is null))
        {
            // For sequence 62 the switch gives 109, so the created item numbered 109 is linked. An
            // unmapped sequence gives null, which equals no item number, so that product stays
            // unlinked.
            product.ItemDefinition = addedItems.FirstOrDefault(
                item => item.Number == ProductItemNumber(product.ProductSequence));
        }
    }

    private static short? ProductItemNumber(int productSequence)
    {
        // Two sequences can map to one item: 71 and 118 both give 107, and 66 and 122 both give
        // 113.
        return productSequence switch
        {
            71 or 118 => (short)107,
            62 => (short)109,
            63 => (short)110,
            64 => (short)111,
            65 => (short)112,
            66 or 122 => (short)113,
            67 => (short)114,
            68 => (short)115,
            _ => null
        };
    }
}
