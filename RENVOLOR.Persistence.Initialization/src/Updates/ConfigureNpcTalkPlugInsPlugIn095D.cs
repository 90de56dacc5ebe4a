using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Configures the NPC talk plug-ins of <see cref="Version095d.DataInitialization"/>.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.ConfigureNpcTalkPlugInsPlugIn_Name),
    Description = nameof(PlugInResources.ConfigureNpcTalkPlugInsPlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("D2B5D4BF-A847-417C-A854-8298575B57EF")]
public class ConfigureNpcTalkPlugInsPlugIn095D : ConfigureNpcTalkPlugInsPlugInBase
{
    /// <inheritdoc/>
    public override string DataInitializationKey => Version095d.DataInitialization.Id;
}
