using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Plug-in update which fixes the wing damage rates of the Season 6 data initialization.
/// </summary>
[PlugIn]
[Display(
  ResourceType = typeof( PlugInResources ),
  Name = nameof( PlugInResources.FixWingsDmgRatesUpdatePlugInBase_Name ),
  Description = nameof( PlugInResources.FixWingsDmgRatesUpdatePlugInBase_Description ) )]
[Guid( "03F49890-CB0E-40B7-A590-174BBA1962F4" )]
public class FixWingsDmgRatesUpdatePlugInSeason6 : FixWingsDmgRatesUpdatePlugInBase
{
  /// <inheritdoc />
  public override string DataInitializationKey => DataInitialization.Id;
}
