/*
 * Runs the shared field monster spawn update of FieldMonsterSpawnsUpdatePlugInBase on data
 * initialized for version 0.75, with name and description taken from that base's resources.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Applies the <see cref="FieldMonsterSpawnsUpdatePlugInBase"/> to the data of version 0.75.
/// </summary>
[PlugIn]
[Display(Name = nameof(Properties.PlugInResources.FieldMonsterSpawnsUpdatePlugInBase_Name), ResourceType = typeof(Properties.PlugInResources),
    Description = nameof(Properties.PlugInResources.FieldMonsterSpawnsUpdatePlugInBase_Description))]
[Guid("FA5F8867-A3E3-48AA-9453-9D756049AECE")]
public class FieldMonsterSpawnsUpdatePlugIn075 : FieldMonsterSpawnsUpdatePlugInBase
{
    /// <summary>
    /// This key ties the update to the version 0.75 data, so it only runs there.
    /// </summary>
    public override string DataInitializationKey => Version075.DataInitialization.Id;
}
