using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.Properties;
using static RENVOLOR.GameLogic.Properties.PlugInResources;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Configures the behavior of the <see cref="MaximumConnectionsPerIpPlugIn"/>.
/// </summary>
public class MaximumConnectionsPerIpPlugInConfiguration
{
    /// <summary>
    /// The maximum amount of connections which are allowed
    /// per IP address.
    /// </summary>
    [Display(Name = nameof(MaximumConnectionsPerIpPlugInConfiguration_MaximumConnectionsPerIp_Caption), ResourceType = typeof(PlugInResources))]
    public int MaximumConnectionsPerIp { get; set; } = 3;
}
