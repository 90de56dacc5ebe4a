/*
 * Turns purchases of certain store items from one NPC into a random reward at a configured price.
 * BeforePurchaseAsync runs first: it filters by NPC and item, rolls a reward from the catalog, and
 * writes the replacement item and price into the shared purchase arguments, or cancels the
 * purchase. AfterPurchaseAsync then reads those arguments and announces the bought item to the
 * player.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.MossMerchant;

public class MossGambleConfiguration
{
    [Display(Name = nameof(PlugInResources.MossGambleConfiguration_Enabled_Name), Description = nameof(PlugInResources.MossGambleConfiguration_Enabled_Description), ResourceType = typeof(PlugInResources))]
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Validation limits the price to 0 through 2,000,000,000, with a default of 2,000,000.
    /// </summary>
    [Range(0, 2_000_000_000)]
    [Display(Name = nameof(PlugInResources.MossGambleConfiguration_PriceZen_Name), Description = nameof(PlugInResources.MossGambleConfiguration_PriceZen_Description), ResourceType = typeof(PlugInResources))]
    public long PriceZen { get; set; } = 2_000_000;

    [Display(Name = nameof(PlugInResources.MossGambleConfiguration_UseWeightedExcellentSelection_Name), Description = nameof(PlugInResources.MossGambleConfiguration_UseWeightedExcellentSelection_Description), ResourceType = typeof(PlugInResources))]
    public bool UseWeightedExcellentSelection { get; set; }
}

[PlugIn]
[Display(Name = nameof(PlugInResources.MossGamblePlugIn_Name), Description = nameof(PlugInResources.MossGamblePlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("B2D84E71-9C43-4F65-8A12-5D9C3B4E7092")]
public sealed class MossGamblePlugIn : INpcItemPurchasePlugIn, ISupportCustomConfiguration<MossGambleConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// Purchases from an NPC whose definition number differs, or has no definition, pass through
    /// unchanged.
    /// </summary>
    private const short MossNpcNumber = 492;

    public MossGambleConfiguration? Configuration { get; set; }

    public object? CreateDefaultConfig()
    {
        return new MossGambleConfiguration();
    }

    public async ValueTask BeforePurchaseAsync(Player player, NonPlayerCharacter merchant, NpcItemPurchaseArgs eventArgs)
    {
        if (merchant.Definition?.Number != MossNpcNumber)
        {
            return;
        }

        var storeItem = eventArgs.StoreItem.Definition;
        // Only group 13 items numbered 71 through 75 qualify; for example, number 70 or 76 returns
        // without altering the purchase.
        if (storeItem is null || storeItem.Group != 13 || storeItem.Number is < 71 or > 75)
        {
            return;
        }

        // With no configuration set, defaults apply, so the feature is enabled at 2,000,000.
        var configuration = Configuration ?? new MossGambleConfiguration();
        if (!configuration.Enabled)
        {
            await player.ShowLocalizedBlueMessageAsync("MossGambleDisabled").ConfigureAwait(false);
            eventArgs.Cancel = true;
            return;
        }

        // The store item's number selects the roll; a null result cancels the purchase below.
        var reward = MossGambleCatalog.RollReward(player.GameContext.Configuration, storeItem.Number, Rand.GetRandomizer(), configuration.UseWeightedExcellentSelection);
        if (reward is null)
        {
            eventArgs.Cancel = true;
            return;
        }

        eventArgs.ReplacementItem = reward;
        // A negative configured price is clamped, so -5 becomes 0.
        eventArgs.Price = Math.Max(0, configuration.PriceZen);
    }

    public async ValueTask AfterPurchaseAsync(Player player, NonPlayerCharacter merchant, NpcItemPurchaseArgs eventArgs, RENVOLOR.DataModel.Entities.Item boughtItem)
    {
        // A set replacement item marks a purchase rewritten before buying.
        if (merchant.Definition?.Number != MossNpcNumber || eventArgs.ReplacementItem is null)
        {
            return;
        }

        // Falls back from the player's culture translation to the neutral name, then ToString,
        // then empty.
        var name = boughtItem.Definition?.Name.GetTranslation(player.Culture, true) ?? boughtItem.Definition?.Name.ValueInNeutralLanguage ?? boughtItem.Definition?.ToString() ?? string.Empty;
        // Level 7 gives "name +7"; level 0 shows the name alone.
        var itemText = boughtItem.Level > 0 ? $"{name} +{boughtItem.Level}" : name;
        await player.ShowLocalizedBlueMessageAsync("MossGambleWon", itemText).ConfigureAwait(false);
    }
}
