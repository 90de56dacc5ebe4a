using System;
using System.Runtime.InteropServices;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adds the System Configuration window to the Main Menu for Season 6 collections.
/// </summary>
[PlugIn]
[Guid("7231172F-51AD-4129-9003-C1ACC7E04147")]
[System.ComponentModel.DataAnnotations.Display(
    ResourceType = typeof(PlugInResources),
    Name = nameof(PlugInResources.SystemConfigurationAddedPlugInBase_Name),
    Description = nameof(PlugInResources.SystemConfigurationAddedPlugInBase_Description))]
public class SystemConfigurationAddedPlugInSeason6 : SystemConfigurationAddedPlugInBase
{
    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;
}
