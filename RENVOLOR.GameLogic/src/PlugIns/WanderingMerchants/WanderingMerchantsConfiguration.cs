using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.GameLogic.Properties;

namespace RENVOLOR.GameLogic.PlugIns.WanderingMerchants;

/// <summary>
/// These settings add the per-spawn wandering time to the periodic task settings. Keep
/// MinimumSpawnDuration at or below MaximumSpawnDuration. With the defaults, each spawn wanders
/// between one and three hours.
/// </summary>
public class WanderingMerchantsConfiguration : PeriodicTaskConfiguration
{
    /// <summary>
    /// The minimum amount of time that a wandering merchant spends wandering each time it spawns.
    ///
    /// The actual amount of time that a wandering merchant spends wandering each time it spawns is determined by a random number generator. The result is chosen  based on the specified minimum and maximum values, assuming a uniform distribution.
    /// </summary>
    [Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.WanderingMerchantsConfiguration_MinimumSpawnDuration_Name), Order = 100)]
    public TimeSpan MinimumSpawnDuration { get; set; } = TimeSpan.FromMinutes(60);

    /// <summary>
    /// The maximum amount of time that a wandering merchant spends wandering each time it spawns.
    ///
    /// The actual amount of time that a wandering merchant spends wandering each time it spawns is determined by a random number generator. The result is chosen  based on the specified minimum and maximum values, assuming a uniform distribution.
    /// </summary>
    [Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.WanderingMerchantsConfiguration_MaximumSpawnDuration_Name), Order = 101)]
    public TimeSpan MaximumSpawnDuration { get; set; } = TimeSpan.FromMinutes(180);
}
