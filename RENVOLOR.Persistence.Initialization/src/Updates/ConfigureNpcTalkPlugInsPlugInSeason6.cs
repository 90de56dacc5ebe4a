using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Configures the NPC talk plug-ins of <see cref="VersionSeasonSix.DataInitialization"/>.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.ConfigureNpcTalkPlugInsPlugIn_Name),
    Description = nameof(PlugInResources.ConfigureNpcTalkPlugInsPlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("C9323F10-CFB9-4D73-A6E3-D93F25750D02")]
public class ConfigureNpcTalkPlugInsPlugInSeason6 : ConfigureNpcTalkPlugInsPlugInBase
{
    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;
}
