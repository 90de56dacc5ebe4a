/*
 * Adds Chaos Card item definitions and their combination to the game configuration, then links
 * in-game shop products to those cards. A package is put on sale once all of its products can be
 * delivered. ApplyAsync creates the items, applies the item rules and adds the craftings before
 * assigning shop products, because the assignment looks the cards up in gameConfiguration.Items by
 * group 14 and number. A static table maps product sequences to card numbers. Products that
 * already hold an item definition are left as they are.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix.Items;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

[PlugIn]
[Display(
    Name = nameof(PlugInResources.AddChaosCardMixesUpdatePlugIn_Name),
    Description = nameof(PlugInResources.AddChaosCardMixesUpdatePlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("B62E6D7B-54F9-4F0F-965E-F99395C00040")]
public class AddChaosCardMixesUpdatePlugIn() : UpdatePlugInBase
{
    /// <summary>
    /// Maps the sequence of each in-game shop product to the number of the Chaos Card (group 14) which it delivers.
    /// </summary>
    private static readonly IReadOnlyDictionary<int, short> ProductItemNumbers = new Dictionary<int, short>
    {
        [32] = 92,
        [34] = 95,
        [530] = 92,
        [534] = 92,
        [535] = 92,
        [536] = 92,
        [537] = 92,
        [538] = 92,
        [539] = 92,
        [540] = 92,
        [541] = 92,
        [542] = 92,
        [543] = 92,
        [544] = 92,
        [545] = 92,
        [546] = 95,
        [547] = 95,
        [548] = 95,
        [549] = 95,
        [550] = 95,
        [551] = 95,
        [552] = 95,
        [553] = 95,
        [554] = 95,
        [555] = 95,
        [556] = 95,
        [557] = 95,
        [558] = 95
    };

    public override string DataInitializationKey => DataInitialization.Id;

    public override string Name => "Add Chaos Card items and mixes";

    public override string Description => "Adds the four Chaos Cards (14-54, 14-92, 14-93, 14-95), wires the Chaos Card Master combination (MixType 40), and activates their in-game shop packages.";

    public override bool IsMandatory => false;

    public override DateTime CreatedAt => new DateTime(2026, 11, 26, 9, 40, 0, DateTimeKind.Utc);

    public override IEnumerable<UpdateDependency> DependsOn => [typeof(AddItemRuleFlagsPlugIn).GUID];

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        var cardItems = new ChaosCardItems(context, gameConfiguration);

        // The items are created and given their rules before AddCraftings is called on the same
        // ChaosCardItems instance.
        ItemRules.Apply(cardItems.CreateItems());

        cardItems.AddCraftings();

        AssignCashShopProducts(gameConfiguration);

        return ValueTask.CompletedTask;
    }

    private static void AssignCashShopProducts(GameConfiguration gameConfiguration)
    {
        var cashShopConfiguration = gameConfiguration.CashShopConfiguration;

        // Without a shop configuration, or with one that does not use the client script, no
        // product is linked and no package changes its sale state.
        if (cashShopConfiguration is null || !CashShopInitializer.UsesClientScript(cashShopConfiguration))
        {
            return;
        }

        foreach (var package in cashShopConfiguration.Packages)
        {
            // Set only when this run links at least one product of the package, so a package whose
            // products were all linked before is left untouched.
            var matched = false;

            foreach (var product in package.Products.Where(product => product.ItemDefinition is null))
            {
                // Sequences missing from the table are skipped; for example, sequence 546 maps to
                // card 95, while an unlisted sequence leaves its product unlinked.
                if (!ProductItemNumbers.TryGetValue(product.ProductSequence, out var number))
                {
                    continue;
                }

                // When no group 14 item has that number, the product keeps no item definition and
                // does not count as a match.
                var itemDefinition = gameConfiguration.Items.FirstOrDefault(
                    item => item.Group == 14 && item.Number == number);

                if (itemDefinition is not null)
                {
                    product.ItemDefinition = itemDefinition;
                    // IsForSale is only ever set to true here, never reset, so a package already
                    // on sale stays on sale.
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
