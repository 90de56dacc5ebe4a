/*
 * Holds the editable set of NPC item registration rules for the plug-in. The rules are a member of
 * the aggregate, so they are stored and edited with this configuration.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Composition;
using RENVOLOR.GameLogic.Properties;

namespace RENVOLOR.GameLogic.PlugIns.ItemRegistration;

public class ItemRegistrationConfiguration
{
    [Display(
        Name = nameof(PlugInResources.ItemRegistrationConfiguration_Rules_Name),
        Description = nameof(PlugInResources.ItemRegistrationConfiguration_Rules_Description),
        ResourceType = typeof(PlugInResources))]
    [ScaffoldColumn(true)]
    [MemberOfAggregate]
    public ICollection<NpcItemRegistrationRule> Rules { get; set; } =
    [
        new NpcItemRegistrationRule
        {
            // The default rule makes NPC 236 accept one item of group 14, number 21, for a reward
            // of 5,000,000 zen.
            NpcNumber = 236,
            AcceptedItemGroup = 14,
            AcceptedItemNumber = 21,
            RequiredItemsCount = 1,
            RewardZen = 5000000
        }
    ];
}
