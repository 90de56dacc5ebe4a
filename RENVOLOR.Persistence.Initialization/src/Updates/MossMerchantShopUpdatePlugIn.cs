/*
 * Mandatory Season Six update that first creates the Moss gamble items through
 * MossGambleItemCatalog, then gives monster 492 an item-shop window and a merchant store from the
 * same catalog. The store is set only if that monster exists and has no store yet. Items are
 * created before the store, using the same context and configuration.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix.Items;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adds the Moss merchant's item casino.
/// </summary>
/// <remarks>
/// Upgrades from a database that first received the Season Six setup add the new merchant casino here.
/// </remarks>
[PlugIn]
[Display(
    ResourceType = typeof(PlugInResources),
    Name = nameof(PlugInResources.MossMerchantShopUpdatePlugIn_Name),
    Description = nameof(PlugInResources.MossMerchantShopUpdatePlugIn_Description)
)]
[System.Runtime.InteropServices.GuidAttribute("B7A4F12E-903D-48C6-A519-4F8C32E19B07")]
public class MossMerchantShopUpdatePlugIn : UpdatePlugInBase
{
    /// <inheritdoc />
    public override string Name => PlugInResources.MossMerchantShopUpdatePlugIn_Name;

    /// <inheritdoc />
    public override string Description => PlugInResources.MossMerchantShopUpdatePlugIn_Description;

    /// <inheritdoc />
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new(2026, 11, 22, 12, 48, 0, DateTimeKind.Utc);

    /// <inheritdoc />
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // This is not guarded by the merchant check below, so it runs even when monster 492 is
        // missing or already has a store.
        MossGambleItemCatalog.CreateItems(context, gameConfiguration, true);

        var mossMerchant = gameConfiguration.Monsters
            .FirstOrDefault(m => m.Number == 492);
        // A missing merchant is skipped, and an existing store is kept, so a rerun does not
        // replace it.
        if (mossMerchant != null && mossMerchant.MerchantStore is null)
        {
            mossMerchant.NpcWindow = NpcWindow.ItemShop;
            mossMerchant.MerchantStore = MossGambleItemCatalog.CreateMerchantStore(
                context,
                gameConfiguration
            );
        }

        // All work above is synchronous, so a completed task is returned.
        return ValueTask.CompletedTask;
    }
}
