using System;
using System.Runtime.InteropServices;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.Version075;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adds the System Configuration window to the Main Menu for 075 collections.
/// </summary>
[PlugIn]
[Guid("F1151FDE-14F7-4945-AEE9-57DAB6449CFF")]
[System.ComponentModel.DataAnnotations.Display(
    ResourceType = typeof(PlugInResources),
    Name = nameof(PlugInResources.SystemConfigurationAddedPlugInBase_Name),
    Description = nameof(PlugInResources.SystemConfigurationAddedPlugInBase_Description))]
public class SystemConfigurationAddedPlugIn075 : SystemConfigurationAddedPlugInBase
{
    /// <inheritdoc/>
    public override string DataInitializationKey => DataInitialization.Id;
}
