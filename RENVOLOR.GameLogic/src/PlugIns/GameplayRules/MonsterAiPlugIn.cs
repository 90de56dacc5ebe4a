/*
 * Makes monster AI settings reachable from game code through the static For method, which picks
 * the first active instance among the feature plugins.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

[PlugIn]
[Display(Name = "MonsterAiPlugIn_Name", Description = "MonsterAiPlugIn_Description", ResourceType = typeof(PlugInResources))]
[Guid("8F3B2A10-5C4E-4D92-B7A1-2E6F8C9D0315")]
public sealed class MonsterAiPlugIn :
    IFeaturePlugIn,
    ISupportCustomConfiguration<MonsterAiConfiguration>,
    ISupportDefaultCustomConfiguration
{
    /// <summary>Configuration used when the plugin is not active.</summary>
    public static MonsterAiConfiguration Off { get; } = new()
    {
        ChaseAttacker = false,
        LeashToSpawnArea = false,
        HealToFullOnLeash = false,
        SplitExpByDamage = false,
        DropToTopDamageDealer = false,
    };

    public MonsterAiConfiguration? Configuration { get; set; }

    /// <summary>
    /// With no manager or no active instance, the all-off Off settings apply. An active instance
    /// without a configuration gets the defaults instead, where every switch is on and the extra
    /// range is 2.
    /// </summary>
    public static MonsterAiConfiguration For(PlugInManager? plugInManager)
    {
        MonsterAiPlugIn? plugIn = plugInManager?.GetActivePlugInsOf<IFeaturePlugIn>().OfType<MonsterAiPlugIn>().FirstOrDefault();
        if (plugIn is null) return Off;
        return plugIn.Configuration ?? new MonsterAiConfiguration();
    }

    public object CreateDefaultConfig() => new MonsterAiConfiguration();
}
