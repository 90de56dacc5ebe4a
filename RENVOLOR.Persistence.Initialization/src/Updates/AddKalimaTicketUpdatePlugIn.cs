namespace RENVOLOR.Persistence.Initialization.Updates;

using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix.Items;
using RENVOLOR.PlugIns;

/// <summary>
/// Plug-in that adds the Kalima ticket (item 13/48) and puts the in-game
/// shop packages it belongs to up for sale.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.AddKalimaTicketUpdatePlugIn_Name),
    Description = nameof(PlugInResources.AddKalimaTicketUpdatePlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("4FD0B2EB-2DCF-4066-B75E-0E13236F728B")]
public class AddKalimaTicketUpdatePlugIn : UpdatePlugInBase
{
    /// <summary>
    /// The update's display name.
    /// </summary>
    internal const string PlugInName = "Add kalima ticket";

    /// <summary>
    /// The update's description.
    /// </summary>
    internal const string PlugInDescription =
        "This update adds the kalima ticket, which opens a gate to the level of Kalima which " +
        "fits the level of the character. The packages of the in-game shop which contain it are " +
        "put on sale.";

    /// <summary>
    /// The product sequence of the Kalima ticket's shop product.
    /// </summary>
    private const int KalimaTicketProductSequence = 47;

    /// <inheritdoc/>
    public override string DataInitializationKey => DataInitialization.Id;

    /// <inheritdoc/>
    public override string Name => PlugInName;

    /// <inheritdoc/>
    public override string Description => PlugInDescription;

    /// <inheritdoc/>
    public override bool IsMandatory => false;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 11, 2, 18, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc/>
    public override IEnumerable<UpdateDependency> DependsOn => [typeof(AddItemRuleFlagsPlugIn).GUID];

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // Create the Kalima ticket through the same source the initial
        // version uses, then apply the item rules to it.
        var kalimaTicket = new EventTicketItems(context, gameConfiguration).CreateKalimaTicket();
        // Item rules are applied only to a ticket returned by creation.
        if (kalimaTicket is not null)
        {
            ItemRules.Apply([kalimaTicket]);
        }

        // This runs even when no ticket was returned, and returns early if none exists.
        AssignCashShopProducts(gameConfiguration);

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Links the Kalima ticket to the shop product that sells it and puts the
    /// packages it belongs to on sale.
    /// </summary>
    /// <param name="gameConfiguration">
    /// The configuration being updated.
    /// </param>
    private static void AssignCashShopProducts(GameConfiguration gameConfiguration)
    {
        var cashShopConfiguration = gameConfiguration.CashShopConfiguration;
        // Shops not set up from the client script are left unchanged.
        if (cashShopConfiguration is null || !CashShopInitializer.UsesClientScript(cashShopConfiguration))
        {
            return;
        }

        // The ticket is looked up in the configuration instead of being passed in, so linking does
        // not depend on whether creation returned an item.
        var kalimaTicket = gameConfiguration.Items.FirstOrDefault(
            item => item is { Group: 13, Number: 48 });

        if (kalimaTicket is null)
        {
            return;
        }

        foreach (var package in cashShopConfiguration.Packages)
        {
            var linkedAnyProduct = false;

            // Only unlinked products with sequence 47 are touched, so existing item links are kept
            // and a repeated run changes nothing already linked.
            foreach (var product in package.Products.Where(
                 product => product.ItemDefinition is null && product.ProductSequence == KalimaTicketProductSequence))
            {
                product.ItemDefinition = kalimaTicket;
                linkedAnyProduct = true;
            }

            // A package goes on sale only when this run linked one of its products and every
            // product in it can be delivered. Packages are never taken off sale here.
            if (linkedAnyProduct && package.Products.All(product => product.CanBeDelivered()))
            {
                package.IsForSale = true;
            }
        }
    }
}
