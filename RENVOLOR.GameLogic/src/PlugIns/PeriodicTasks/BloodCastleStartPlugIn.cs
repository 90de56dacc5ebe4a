using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// Starts the Blood Castle games on schedule.
/// </summary>
[PlugIn]
[Display(Name = "Blood Castle start", Description = "Opens the Blood Castle entrances at the times of its timetable and plays the games.")]
[Guid("B2069432-E6D7-4239-BA40-5CE9C345AB4A")]
public sealed class BloodCastleStartPlugIn : MiniGameStartBasePlugIn<BloodCastleStartConfiguration>
{
    /// <inheritdoc />
    public override MiniGameType Key => MiniGameType.BloodCastle;

    /// <inheritdoc />
    public override object CreateDefaultConfig() => BloodCastleStartConfiguration.Default;
}
