/*
 * Holds the one setting the login timeout plug-in reads: how long a player may stay on the login
 * screen before being disconnected.
 */
using System.Runtime.CompilerServices;

using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.Properties;
using static RENVOLOR.GameLogic.Properties.PlugInResources;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Configuration of the <see cref="LoginTimeoutPlugIn"/>.
/// </summary>
public class LoginTimeoutPlugInConfiguration
{
    /// <summary>
    /// Defaults to five minutes; the plug-in disconnects once the wait is not shorter than this, so
    /// zero disconnects at the first check.
    /// </summary>
    [Display(ResourceType = typeof(PlugInResources), Name = nameof(LoginTimeoutPlugInConfiguration_Timeout_Caption))]
    public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(5);
}
