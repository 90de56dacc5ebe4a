using System.ComponentModel.DataAnnotations;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Moves configured server ports out of the 1.07.5 download range.
/// </summary>
[PlugIn]
[Display(
    ResourceType = typeof(PlugInResources),
    Name = nameof(PlugInResources.MoveServerPortsOutOfDynamicRangePlugInBase_Name),
    Description = nameof(PlugInResources.MoveServerPortsOutOfDynamicRangePlugInBase_Description)
)]
[System.Runtime.InteropServices.GuidAttribute("4D334E06-B646-46A2-B4B4-B0C303D49FA6")]
public class MoveServerPortsOutOfDynamicRangePlugIn075 : MoveServerPortsOutOfDynamicRangePlugInBase
{
    /// <inheritdoc />
    public override string DataInitializationKey => Version075.DataInitialization.Id;
}

/// <summary>
/// Moves configured server ports out of the 1.07.5 download range.
/// </summary>
[PlugIn]
[Display(
    ResourceType = typeof(PlugInResources),
    Name = nameof(PlugInResources.MoveServerPortsOutOfDynamicRangePlugInBase_Name),
    Description = nameof(PlugInResources.MoveServerPortsOutOfDynamicRangePlugInBase_Description)
)]
[System.Runtime.InteropServices.GuidAttribute("2BD169EC-110D-46EE-B220-8EDAF13D7BDE")]
public class MoveServerPortsOutOfDynamicRangePlugIn095d : MoveServerPortsOutOfDynamicRangePlugInBase
{
    /// <inheritdoc />
    public override string DataInitializationKey => Version095d.DataInitialization.Id;
}

/// <summary>
/// Moves configured server ports out of the 1.07.5 download range.
/// </summary>
[PlugIn]
[Display(
    ResourceType = typeof(PlugInResources),
    Name = nameof(PlugInResources.MoveServerPortsOutOfDynamicRangePlugInBase_Name),
    Description = nameof(PlugInResources.MoveServerPortsOutOfDynamicRangePlugInBase_Description)
)]
[System.Runtime.InteropServices.GuidAttribute("7EDE79F1-213C-4DC3-8846-824B3B8D1470")]
public class MoveServerPortsOutOfDynamicRangePlugInSeason6 : MoveServerPortsOutOfDynamicRangePlugInBase
{
    /// <inheritdoc />
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;
}
