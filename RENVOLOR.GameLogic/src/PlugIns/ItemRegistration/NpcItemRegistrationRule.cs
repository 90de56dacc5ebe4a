/*
 * One registration rule: which NPC accepts which item, how many are needed, and what it pays in
 * zen and optionally as a drop item group. The Range attributes reject values outside their bounds
 * with the given messages.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Properties;

namespace RENVOLOR.GameLogic.PlugIns.ItemRegistration;

public class NpcItemRegistrationRule
{
    [Display(
        Name = nameof(PlugInResources.NpcItemRegistrationRule_NpcNumber_Name),
        Description = nameof(PlugInResources.NpcItemRegistrationRule_NpcNumber_Description),
        ResourceType = typeof(PlugInResources))]
    [Range(1, short.MaxValue, ErrorMessage = "Please set a valid NPC number.")]
    public short NpcNumber { get; set; }

    [Display(
        Name = nameof(PlugInResources.NpcItemRegistrationRule_AcceptedItemGroup_Name),
        Description = nameof(PlugInResources.NpcItemRegistrationRule_AcceptedItemGroup_Description),
        ResourceType = typeof(PlugInResources))]
    [Range(0, 0x0F, ErrorMessage = "Please set a valid item group.")]
    public byte AcceptedItemGroup { get; set; }

    [Display(
        Name = nameof(PlugInResources.NpcItemRegistrationRule_AcceptedItemNumber_Name),
        Description = nameof(PlugInResources.NpcItemRegistrationRule_AcceptedItemNumber_Description),
        ResourceType = typeof(PlugInResources))]
    [Range(0, 0x7FFF, ErrorMessage = "Please set a valid item number.")]
    public short AcceptedItemNumber { get; set; }

    [Display(
        Name = nameof(PlugInResources.NpcItemRegistrationRule_RequiredItemsCount_Name),
        Description = nameof(PlugInResources.NpcItemRegistrationRule_RequiredItemsCount_Description),
        ResourceType = typeof(PlugInResources))]
    [Range(1, int.MaxValue, ErrorMessage = "At least 1 item must be required.")]
    public int RequiredItemsCount { get; set; } = 1;

    [Display(
        Name = nameof(PlugInResources.NpcItemRegistrationRule_RewardZen_Name),
        Description = nameof(PlugInResources.NpcItemRegistrationRule_RewardZen_Description),
        ResourceType = typeof(PlugInResources))]
    [Range(0, int.MaxValue, ErrorMessage = "Reward Zen can't be negative.")]
    public int RewardZen { get; set; }

    [Display(
        Name = nameof(PlugInResources.NpcItemRegistrationRule_RewardDropItemGroup_Name),
        Description = nameof(PlugInResources.NpcItemRegistrationRule_RewardDropItemGroup_Description),
        ResourceType = typeof(PlugInResources))]
    public virtual DropItemGroup? RewardDropItemGroup { get; set; }
}
