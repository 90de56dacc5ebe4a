using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.Version095d;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Plug-in update which fixes the wing damage rates of the version 0.95d data initialization.
/// </summary>
[PlugIn]
[Display(
  ResourceType = typeof( PlugInResources ),
  Name = nameof( PlugInResources.FixWingsDmgRatesUpdatePlugInBase_Name ),
  Description = nameof( PlugInResources.FixWingsDmgRatesUpdatePlugInBase_Description ) )]
[Guid( "F45FA4D0-B19B-48E2-9592-A37F3B36348A" )]
public class FixWingsDmgRatesUpdatePlugIn095D : FixWingsDmgRatesUpdatePlugInBase
{
  /// <inheritdoc />
  public override string DataInitializationKey => DataInitialization.Id;
}
