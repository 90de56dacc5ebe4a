/*
 * Adds the reset fruit items, group 13 numbers 54 to 58, to the configuration and links the
 * in-game shop products that sell them. ApplyAsync first creates the items through CashShopItems,
 * then picks them out with IsResetFruit, sets their durability and applies ItemRules.
 * AssignCashShopProducts then uses the same ProductItemNumbers table, keyed by product sequence,
 * to link the products. The order matters: products can only be linked once the items exist in
 * gameConfiguration.Items.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix.Items;

namespace RENVOLOR.Persistence.Initialization.Updates;

[PlugIn]
[Display(
    Name = nameof(PlugInResources.AddResetFruitsUpdatePlugIn_Name),
    Description = nameof(PlugInResources.AddResetFruitsUpdatePlugIn_Description),
    ResourceType = typeof(Properties.PlugInResources))]
[Guid("3B7FDCD4-7CCC-462A-899C-0770BD3DBC15")]
public class AddResetFruitsUpdatePlugIn : UpdatePlugInBase
{
    /// <summary>
    /// Shop products that hold reset fruits: sequence number mapped to item group 13, number.
    /// </summary>
    private static readonly IReadOnlyDictionary<int, short> ProductItemNumbers = new Dictionary<int, short>
    {
        [14] = 54,
        [15] = 55,
        [16] = 56,
        [17] = 57,
        [18] = 58
    };

    internal const string PlugInName = "Add reset fruits";
    internal const string PlugInDescription = "This update adds the reset fruits of strength, agility, vitality, energy and command, " +
        "which take back invested points of a stat and return them as level up points. " +
        "The packages of the in-game shop which contain them are put on sale.";

    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;
    public override string Name => PlugInName;
    public override string Description => PlugInDescription;
    public override bool IsMandatory => false;
    public override DateTime CreatedAt => new DateTime(2026, 11, 02, 14, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// Declares AddItemRuleFlagsPlugIn, identified by its type GUID, as the update this one depends
    /// on.
    /// </summary>
    public override IEnumerable<UpdateDependency> DependsOn => [typeof(AddItemRuleFlagsPlugIn).GUID];

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        new CashShopItems(context, gameConfiguration).CreateResetFruits();

        // Takes any group 13 item whose number is among the table's values, so 13:56 matches but
        // 14:56 does not. The result is kept in a list so that the durability step and
        // ItemRules.Apply work on the same set.
        List<ItemDefinition> resetFruits = gameConfiguration.Items.Where(IsResetFruit).ToList();
        // Every matched fruit gets durability 100, overwriting any value it already had.
        resetFruits.ForEach(fruit => fruit.Durability = 100);
        ItemRules.Apply(resetFruits);

        AssignCashShopProducts(gameConfiguration);

        return ValueTask.CompletedTask;
    }

    private static bool IsResetFruit(ItemDefinition item) =>
        item.Group == 13 && ProductItemNumbers.Values.Contains(item.Number);

    private static void AssignCashShopProducts(GameConfiguration gameConfiguration)
    {
        CashShopConfiguration? cashShopConfiguration = gameConfiguration.CashShopConfiguration;
        // Without a cash shop configuration, the items are still added, but no product is linked.
        if (cashShopConfiguration is null)
        {
            return;
        }

        foreach (CashShopPackage package in cashShopConfiguration.Packages)
        {
            // This is only set when a product of this package gets linked in this run, so a
            // package that was fully linked before is not put on sale again.
            bool changed = false;
            foreach (CashShopProduct product in package.Products)
            {
                // Products whose sequence is outside 14 to 18 are skipped; sequence 16, for
                // example, yields item number 56.
                if (!ProductItemNumbers.TryGetValue(product.ProductSequence, out short itemNumber))
                {
                    continue;
                }

                // Only unlinked products are filled in; a product that already has an item keeps
                // it.
                if (product.ItemDefinition is null)
                {
                    ItemDefinition? item = gameConfiguration.Items
                        .FirstOrDefault(item => item.Group == 13 && item.Number == itemNumber);
                    // If no 13:nn item exists, the product stays unlinked and changed stays false.
                    if (item is not null)
                    {
                        product.ItemDefinition = item;
                        changed = true;
                    }
                }

                // The quantity is set for any product that now points at its expected fruit,
                // including products linked before this run; a product linked to a different item
                // keeps its quantity.
                if (product.ItemDefinition is { Group: 13, Number: var number } && number == itemNumber)
                {
                    product.Quantity = 100;
                }
            }

            // Put the package on sale only once it is complete.
            if (changed && package.Products.All(product => product.CanBeDelivered()))
            {
                package.IsForSale = true;
            }
        }
    }
}
