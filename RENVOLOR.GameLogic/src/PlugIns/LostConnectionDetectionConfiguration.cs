/*
 * Holds the single timeout setting of the lost connection detection service, which defaults to two
 * minutes.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.Properties;
using static RENVOLOR.GameLogic.Properties.PlugInResources;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Configuration of the lost connection detection service.
/// </summary>
public class LostConnectionDetectionConfiguration
{
    /// <summary>
    /// No range attribute limits this value, so any TimeSpan can be set; its caption and
    /// description come from the named PlugInResources entries.
    /// </summary>
    [Display(ResourceType = typeof(PlugInResources), Name = nameof(LostConnectionDetectionConfiguration_Timeout_Name), Description = nameof(LostConnectionDetectionConfiguration_Timeout_Description))]
    public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(2);
}
