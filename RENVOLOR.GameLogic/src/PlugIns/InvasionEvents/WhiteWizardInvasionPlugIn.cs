using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// Spawns White Wizards (Monster 135) on the schedule of its default invasion configuration.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.WhiteWizardInvasionPlugIn_Name),
    Description = nameof(PlugInResources.WhiteWizardInvasionPlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("4B5D0F55-5B26-4447-B9C0-C272E5D0A141")]
public sealed class WhiteWizardInvasionPlugIn : SimpleInvasionPlugIn
{
    /// <summary>
    /// The defaults come from InvasionConfigurationDefaults.WhiteWizard. They are handed over as a
    /// factory, and the base class decides when to read them.
    /// </summary>
    public WhiteWizardInvasionPlugIn()
        : base(() => InvasionConfigurationDefaults.WhiteWizard)
    {
    }

    /// <summary>
    /// The wizard named in the invasion announcement.
    /// </summary>
    protected override ushort? AnnouncedMonsterId => 135;
}
