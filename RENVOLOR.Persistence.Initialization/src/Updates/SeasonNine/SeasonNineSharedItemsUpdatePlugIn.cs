/*
 * Applies season-nine item data changes to an existing game configuration. It lowers one cape
 * item's drop level and a matching level requirement from 180 to 150, and raises the durability of
 * seven consumables from 3 to 255. Each change looks up an item by group and number. A value is
 * rewritten only while it still holds the old value, so missing items and edited values are left
 * alone, and running the update again changes nothing.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace RENVOLOR.Persistence.Initialization.Updates.SeasonNine;

[PlugIn]
[Display(
    Name = nameof(PlugInResources.SeasonNineSharedItemsUpdatePlugIn_Name),
    Description = nameof(PlugInResources.SeasonNineSharedItemsUpdatePlugIn_Description),
    ResourceType = typeof(PlugInResources)
)]
[Guid("A91B4C20-58E2-4F6B-91D3-7C8A2E4F1001")]
public class SeasonNineSharedItemsUpdatePlugIn : SeasonNineUpdatePlugInBase
{
    private const byte OldCapeOfFighterDropLevel = 180;
    private const byte SeasonNineCapeOfFighterDropLevel = 150;
    private const int OldCapeOfLordRequiredLevel = 180;
    private const int SeasonNineCapeOfLordRequiredLevel = 150;
    private const byte OldPotionDurability = 3;
    private const byte SeasonNinePotionDurability = 255;

    /// <summary>
    /// Item numbers 0 through 6 within group 14. Each one is looked up separately and skipped if it
    /// is not configured.
    /// </summary>
    private static readonly short[] BasicPotionNumbers =
    {
        0, 1, 2, 3, 4, 5, 6
    };

    public SeasonNineSharedItemsUpdatePlugIn()
    {
    }

    internal SeasonNineSharedItemsUpdatePlugIn(
        System.Func<bool> isSeasonNine)
        : base(isSeasonNine)
    {
    }

    public override string Name
        => PlugInResources.SeasonNineSharedItemsUpdatePlugIn_Name;

    public override string Description
        => PlugInResources.SeasonNineSharedItemsUpdatePlugIn_Description;

    public override System.DateTime CreatedAt
        => new(2026, 11, 21, 23, 10, 0, System.DateTimeKind.Utc);

    protected override ValueTask ApplySeasonNineAsync(
        IContext context,
        GameConfiguration gameConfiguration)
    {
        // Looks up group 12, number 49. FirstOrDefault yields null when the item is absent, and
        // the null check below then skips the change.
        var capeOfLord = gameConfiguration.Items.FirstOrDefault(item =>
            item.Group == 12 &&
            item.Number == 49);

        if (capeOfLord is not null &&
            capeOfLord.DropLevel == OldCapeOfLordRequiredLevel)
        {
            capeOfLord.DropLevel = SeasonNineCapeOfLordRequiredLevel;
        }

        // The level requirement sits on a different definition (group 13, number 30). The
        // null-conditional stops the chain when that item is missing, and only the first
        // requirement on Stats.Level is considered.
        var capeOfLordLevelRequirement = gameConfiguration.Items
            .FirstOrDefault(item =>
                item.Group == 13 &&
                item.Number == 30)?
            .Requirements
            .FirstOrDefault(requirement =>
                requirement.Attribute == Stats.Level);

        if (capeOfLordLevelRequirement is not null &&
            capeOfLordLevelRequirement.MinimumValue == OldCapeOfLordRequiredLevel)
        {
            capeOfLordLevelRequirement.MinimumValue = SeasonNineCapeOfLordRequiredLevel;
        }

        // Season 9: basic consumables last 255 uses instead of three.
        foreach (var number in BasicPotionNumbers)
        {
            // For example, an item in group 14 with number 3 and durability 3 becomes 255, while
            // one with durability 10 keeps 10.
            var potion = gameConfiguration.Items.FirstOrDefault(item =>
                item.Group == 14 &&
                item.Number == number);

            if (potion is not null &&
                potion.Durability == OldPotionDurability)
            {
                potion.Durability = SeasonNinePotionDurability;
            }
        }

        return ValueTask.CompletedTask;
    }
}
