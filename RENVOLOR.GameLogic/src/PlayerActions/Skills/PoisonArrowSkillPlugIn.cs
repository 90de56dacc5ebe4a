using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.PlugIns;


namespace RENVOLOR.GameLogic.PlayerActions.Skills;

/// <summary>
/// "Poison Arrow" master skill of the High Elf with a ten seconds cool time.
/// </summary>
[PlugIn]
[Display(Name = "Poison Arrow skill",
         Description = "Poison Arrow (master skill of the High Elf): damage and poison for 10 seconds, cool time 10 seconds.")]
[Guid("2B3A4BAD-B8BD-42CA-859E-6AADC0BBA019")]
public class PoisonArrowSkillPlugIn : CooldownSkillPlugInBase
{
    /// <inheritdoc />
    public override short Key => 427;
    /// <inheritdoc />
    protected override TimeSpan Cooldown => TimeSpan.FromSeconds(10);
}
