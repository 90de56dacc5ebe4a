using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// Red dragons invade one of the main maps on the schedule of its invasion configuration.
/// </summary>
[PlugIn]
[Display(Name = "Red Dragon Invasion", Description = "Red dragons invade one of the main maps on a schedule.")]
[Guid("5C0B7C5E-91A2-4A51-9F0E-2D4E6B8A1C33")]
public sealed class RedDragonInvasionPlugIn : SimpleInvasionPlugIn
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RedDragonInvasionPlugIn"/> class.
    /// </summary>
    public RedDragonInvasionPlugIn()
        : base(() => InvasionConfigurationDefaults.RedDragon)
    {
    }

    /// <inheritdoc />
    protected override MapEventType? EventType => MapEventType.RedDragonInvasion;

    /// <inheritdoc />
    protected override ushort? AnnouncedMonsterId => InvasionMonsters.RedDragon;
}
