using System;
using Guid = System.Runtime.InteropServices.GuidAttribute;

using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.Properties;
using static RENVOLOR.GameLogic.Properties.PlugInResources;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Scales the amount of monsters spawned by a spawn rule without touching the scripted type.
/// </summary>
[PlugIn]
[Display(Name = nameof(MonsterAmountPlugIn_Name), Description = nameof(MonsterAmountPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("8C2F4E71-3B6A-4D95-A0E8-6F1D2C7B9A34")]
public class MonsterAmountPlugIn : IFeaturePlugIn, ISupportCustomConfiguration<MonsterAmountConfiguration>, ISupportDefaultCustomConfiguration
{
    public MonsterAmountConfiguration? Configuration { get; set; }

    /// <summary>
    /// The default has no map entries, so every map keeps its scripted monster amount.
    /// </summary>
    public object CreateDefaultConfig() => new MonsterAmountConfiguration();
}
