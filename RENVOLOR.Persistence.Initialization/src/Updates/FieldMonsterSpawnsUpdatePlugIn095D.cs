/*
 * Runs the shared field monster spawn update of FieldMonsterSpawnsUpdatePlugInBase on data
 * initialized for version 0.95d, with name and description taken from that base's resources.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Applies the <see cref="FieldMonsterSpawnsUpdatePlugInBase"/> to the data of version 0.95d.
/// </summary>
[PlugIn]
[Display(Name = nameof(Properties.PlugInResources.FieldMonsterSpawnsUpdatePlugInBase_Name), ResourceType = typeof(Properties.PlugInResources),
    Description = nameof(Properties.PlugInResources.FieldMonsterSpawnsUpdatePlugInBase_Description))]
[Guid("F849A946-B5D7-4590-B398-07EDFCBE891F")]
public class FieldMonsterSpawnsUpdatePlugIn095D : FieldMonsterSpawnsUpdatePlugInBase
{
    /// <summary>
    /// This key ties the update to the version 0.95d data, so it only runs there.
    /// </summary>
    public override string DataInitializationKey => Version095d.DataInitialization.Id;
}
