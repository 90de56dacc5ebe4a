/*
 * Holds the tunable guild limits read by GuildLimitsPlugIn; setting any of the three values to
 * zero or less turns its check off.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.Properties;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

public sealed class GuildLimitsConfiguration
{
    [Display(Name = "GuildLimitsConfiguration_MinimumCreateLevel_Caption", Description = "GuildLimitsConfiguration_MinimumCreateLevel_Description", ResourceType = typeof(PlugInResources))]
    public int MinimumCreateLevel { get; set; } = 150;

    public int MaximumMembers { get; set; } = 80;

    public int MinimumAllianceGuildMembers { get; set; } = 10;
}
