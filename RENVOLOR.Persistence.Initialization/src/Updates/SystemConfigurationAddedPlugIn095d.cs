using System;
using System.Runtime.InteropServices;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.Version095d;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adds the System Configuration window to the Main Menu for 095d collections.
/// </summary>
[PlugIn]
[Guid("EC9FE71E-5C6C-456A-AC75-428EBA3FF626")]
[System.ComponentModel.DataAnnotations.Display(
    ResourceType = typeof(PlugInResources),
    Name = nameof(PlugInResources.SystemConfigurationAddedPlugInBase_Name),
    Description = nameof(PlugInResources.SystemConfigurationAddedPlugInBase_Description))]
public class SystemConfigurationAddedPlugIn095d : SystemConfigurationAddedPlugInBase
{
    /// <inheritdoc/>
    public override string DataInitializationKey => DataInitialization.Id;
}
