/*
 * Adds crafting talisman item definitions, applies the item rules to them, and links in-game shop
 * products to one of them. Each package is put on sale once all of its products can be delivered.
 * ApplyAsync creates the items before AssignCashShopProducts runs, because the assignment looks up
 * the item with group 14 and number 53 in gameConfiguration.Items. Products are matched by price
 * sequence, which also sets how many items each product delivers.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix.Items;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

[PlugIn]
[Display(
    Name = nameof(PlugInResources.AddCraftingTalismansUpdatePlugIn_Name),
    Description = nameof(PlugInResources.AddCraftingTalismansUpdatePlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("40A2D4CF-7D09-4504-A723-B58F71990EF9")]
public class AddCraftingTalismansUpdatePlugIn() : UpdatePlugInBase
{
    /// <summary>
    /// Maps the price sequence of each in-game shop product to the number of Talismans of Luck which it delivers.
    /// </summary>
    private static readonly IReadOnlyDictionary<int, int> TalismanOfLuckQuantities = new Dictionary<int, int>
    {
        [37] = 1,
        [38] = 5,
        [583] = 10
    };

    /// <summary>
    /// Name and Description return these constants; since they are internal, other code in the same
    /// assembly can read them too.
    /// </summary>
    internal const string PlugInName = "Add crafting talismans";
    internal const string PlugInDescription = "This update adds the Talisman of Luck, which increases the success rate of a crafting by its durability in percent, and the Talisman of Chaos Assembly, which keeps the item of a failed +10 to +15 item upgrade. They are added to the craftings which accept them, and the packages of the in-game shop which contain them are put on sale.";

    public override string DataInitializationKey => DataInitialization.Id;

    public override string Name => PlugInName;

    public override string Description => PlugInDescription;

    public override bool IsMandatory => false;

    public override DateTime CreatedAt => new DateTime(2026, 11, 2, 20, 0, 0, DateTimeKind.Utc);

    public override IEnumerable<UpdateDependency> DependsOn =>
    [
        typeof(AddItemRuleFlagsPlugIn).GUID,
        typeof(FixChaosMixesPlugInSeason6).GUID
    ];

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        var craftingTalismans = new CraftingTalismans(context, gameConfiguration);
        var items = craftingTalismans.CreateTalismans();

        ItemRules.Apply(items);

        AssignCashShopProducts(gameConfiguration);

        return ValueTask.CompletedTask;
    }

    private static void AssignCashShopProducts(GameConfiguration gameConfiguration)
    {
        var cashShopConfiguration = gameConfiguration.CashShopConfiguration;

        // Nothing changes when there is no shop configuration or when it does not use the client
        // script.
        if (cashShopConfiguration is null || !CashShopInitializer.UsesClientScript(cashShopConfiguration))
        {
            return;
        }

        var itemDefinition = gameConfiguration.Items.FirstOrDefault(
            item => item.Group == 14 && item.Number == 53);

        // If that item is absent, no product is linked and no package is put on sale.
        if (itemDefinition is null)
        {
            return;
        }

        foreach (var package in cashShopConfiguration.Packages)
        {
            // Becomes true only when this run links a product of this package; packages whose
            // products were linked earlier are not touched.
            var matched = false;

            foreach (var product in package.Products.Where(product => product.ItemDefinition is null))
            {
                // Matching uses PriceSequence, not ProductSequence. For example, a product with
                // price sequence 38 is linked with quantity 5, and one with 583 gets quantity 10.
                if (TalismanOfLuckQuantities.TryGetValue(product.PriceSequence, out var quantity))
                {
                    product.ItemDefinition = itemDefinition;
                    // Every matched product shares the same item definition, so only the quantity
                    // separates the three offers.
                    product.Quantity = quantity;
                    matched = true;
                }
            }

            // A package is only put on sale when every product can be delivered; otherwise it stays
            // inactive and no position in the client script is left without its delivery item.
            if (matched && package.Products.All(product => product.CanBeDelivered()))
            {
                package.IsForSale = true;
            }
        }
    }
}
