using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix.Items;
using RENVOLOR.PlugIns;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adds the timed-effect items (<see cref="BuffItems"/>): the seals, the scrolls, the elixirs
/// and the auras of the in-game shop, which apply a buff when they are used.
/// </summary>
/// <remarks>
/// Existing items with the same numbers are left unchanged.
/// </remarks>
[PlugIn]
[Display(Name = nameof(PlugInResources.AddBuffItemsUpdatePlugIn_Name), Description = nameof(PlugInResources.AddBuffItemsUpdatePlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("B887EECA-56F2-4AC1-951B-78ED12041DF5")]
public class AddBuffItemsUpdatePlugIn : UpdatePlugInBase
{
    /// <summary>
    /// Name of this component.
    /// </summary>
    internal const string PlugInName = "Add buff items";

    /// <summary>
    /// Description of this component.
    /// </summary>
    internal const string PlugInDescription = "This update adds the seals, scrolls, elixirs and auras of the in-game shop, which apply a timed effect when they are used. Existing items with the same numbers are left unchanged.";

    /// <summary>
    /// The cash shop products that sell one of the following items.
    /// </summary>
    private static readonly IReadOnlyDictionary<int, (byte Group, short Number)> ProductItems = new Dictionary<int, (byte Group, short Number)>
    {
        // Keys are product sequence numbers. Several products can sell the same item; for example,
        // 10, 94, 518, 519 and 1353 all map to group 13, number 44. Products whose sequence is not
        // listed here keep no item.
        [9] = (13, 43),
        [10] = (13, 44),
        [11] = (13, 45),

        [25] = (14, 72),
        [26] = (14, 73),
        [27] = (14, 74),
        [28] = (14, 75),
        [29] = (14, 76),
        [30] = (14, 77),
        [36] = (14, 97),
        [37] = (14, 98),
        [38] = (13, 62),
        [39] = (13, 63),

        [50] = (13, 93),
        [51] = (13, 94),
        [73] = (13, 104),
        [74] = (13, 105),

        [94] = (13, 44),
        [95] = (13, 94),

        [97] = (14, 73),
        [115] = (14, 72),

        [120] = (14, 98),
        [121] = (13, 105),
        [156] = (14, 77),
        [157] = (14, 76),
        [158] = (14, 75),
        [159] = (14, 74),
        [160] = (14, 73),
        [161] = (14, 72),
        [162] = (14, 97),

        [432] = (13, 62),

        [491] = (14, 73),
        [492] = (14, 76),
        [493] = (14, 77),
        [494] = (14, 97),
        [495] = (14, 98),
        [496] = (14, 72),
        [497] = (14, 74),
        [498] = (14, 75),

        [518] = (13, 44),
        [519] = (13, 44),
        [520] = (13, 94),
        [521] = (13, 94),
        [522] = (13, 43),
        [524] = (13, 93),
        [525] = (13, 93),
        [529] = (13, 43),

        [1353] = (13, 44),
        [1354] = (13, 62),
        [1356] = (13, 94)
    };

    /// <inheritdoc />
    public override string DataInitializationKey => DataInitialization.Id;

    /// <inheritdoc />
    public override string Name => PlugInName;

    /// <inheritdoc />
    public override string Description => PlugInDescription;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new DateTime(2026, 11, 2, 16, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc />
    public override IEnumerable<UpdateDependency> DependsOn => [typeof(AddItemRuleFlagsPlugIn).GUID];

    /// <inheritdoc />
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // The items have to exist before AssignCashShopProducts runs, because products are linked
        // by looking up items by group and number.
        ItemRules.Apply(new BuffItems(context, gameConfiguration).CreateItems());

        AssignCashShopProducts(gameConfiguration);
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Assigns the items to the cash shop products which have no item yet.
    /// </summary>
    /// <param name="gameConfiguration">Game configuration element tree.</param>
    private static void AssignCashShopProducts(GameConfiguration gameConfiguration)
    {
        var cashShopConfiguration = gameConfiguration.CashShopConfiguration;
        // Without a cash shop configuration, or when it does not use the client script, no product
        // is linked and no package changes its sale state.
        if (cashShopConfiguration is null || !CashShopInitializer.UsesClientScript(cashShopConfiguration))
        {
            return;
        }

        foreach (var package in cashShopConfiguration.Packages)
        {
            var itemAssigned = false;
            // Only products without an item are touched, so existing links are never overwritten
            // and running this again changes nothing already linked.
            foreach (var product in package.Products.Where(p => p.ItemDefinition is null))
            {
                if (!ProductItems.TryGetValue(product.ProductSequence, out var itemNumber))
                {
                    continue;
                }

                // If no item has this group and number, the product stays unlinked and does not
                // count towards itemAssigned.
                var item = gameConfiguration.Items.FirstOrDefault(
                    item => item.Group == itemNumber.Group && item.Number == itemNumber.Number);
                if (item is not null)
                {
                    product.ItemDefinition = item;
                    itemAssigned = true;
                }
            }

            // A package goes on sale only if this run linked at least one of its products.
            // Packages that were already complete keep their current IsForSale value, and so do
            // packages that still have an undeliverable product. IsForSale is never set to false
            // here.
            if (itemAssigned
                && package.Products.All(product => product.CanBeDelivered()))
            {
                // All products of the package can be delivered now, so it is put on sale.
                package.IsForSale = true;
            }
        }
    }
}
