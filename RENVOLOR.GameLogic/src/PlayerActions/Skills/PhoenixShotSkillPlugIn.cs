using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;


namespace RENVOLOR.GameLogic.PlayerActions.Skills;

/// <summary>
/// "Phoenix Shot" skill: behaves like "Dragon Roar" with a range of two.
/// </summary>
[PlugIn]
[Display(ResourceType = typeof(PlugInResources),
         Name = nameof(PlugInResources.PhoenixShotSkillPlugIn_Name),
         Description = nameof(PlugInResources.PhoenixShotSkillPlugIn_Description))]
[Guid("2C78E3DB-DDC7-4BC6-8539-707F81638ABF")]
public class PhoenixShotSkillPlugIn : DragonRoarSkillPlugIn
{
    /// <inheritdoc />
    public override short Key => 270;

    /// <inheritdoc />
    protected override short Range => 2;
}
