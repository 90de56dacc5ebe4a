using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.Version075;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Plug-in update which fixes the wing damage rates of the version 0.75 data initialization.
/// </summary>
[PlugIn]
[Display(
  ResourceType = typeof( PlugInResources ),
  Name = nameof( PlugInResources.FixWingsDmgRatesUpdatePlugInBase_Name ),
  Description = nameof( PlugInResources.FixWingsDmgRatesUpdatePlugInBase_Description ) )]
[Guid( "3821267A-9C37-40E5-B023-BAB1A8E4DAB7" )]
public class FixWingsDmgRatesUpdatePlugIn075 : FixWingsDmgRatesUpdatePlugInBase
{
  /// <inheritdoc />
  public override string DataInitializationKey => DataInitialization.Id;
}
