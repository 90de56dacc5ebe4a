using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// Lunar rabbits invade the main maps on the schedule of its invasion configuration; disabled by default.
/// </summary>
[PlugIn]
[Display(Name = "Lunar Rabbit Invasion", Description = "Strange and hideous rabbits invade the main maps on a schedule (OFF by default).")]
[Guid("8E1F2A64-3B7D-4C09-A5E2-6F4D1B9C7A20")]
public sealed class RabbitInvasionPlugIn : SimpleInvasionPlugIn, IDisabledByDefault
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RabbitInvasionPlugIn"/> class.
    /// </summary>
    public RabbitInvasionPlugIn()
        : base(() => InvasionConfigurationDefaults.Rabbits)
    {
    }

    /// <inheritdoc />
    protected override ushort? AnnouncedMonsterId => InvasionMonsters.StrangeRabbit;
}
