using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Configures the NPC talk plug-ins of <see cref="Version075.DataInitialization"/>.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.ConfigureNpcTalkPlugInsPlugIn_Name),
    Description = nameof(PlugInResources.ConfigureNpcTalkPlugInsPlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("E6A089FE-5A7E-4D11-92CB-7BEA5DA267A1")]
public class ConfigureNpcTalkPlugInsPlugIn075 : ConfigureNpcTalkPlugInsPlugInBase
{
    /// <inheritdoc/>
    public override string DataInitializationKey => Version075.DataInitialization.Id;
}
