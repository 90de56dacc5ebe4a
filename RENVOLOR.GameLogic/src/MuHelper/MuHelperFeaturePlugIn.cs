using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.MuHelper;

/// <summary>
/// The feature plug-in of the MU helper; its configuration says from which level the helper may run and what it costs.
/// </summary>
[PlugIn]
[Display(Name = "MU helper", Description = "The MU helper: minimum and maximum character level and the zen it costs per interval.")]
[Guid("E90A72C7-D117-4F9F-9DF7-6C0D1F8C2B3A")]
public class MuHelperFeaturePlugIn : IFeaturePlugIn, ISupportCustomConfiguration<MuHelperConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// Gets or sets the configuration.
    /// </summary>
    public MuHelperConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new MuHelperConfiguration();
}
