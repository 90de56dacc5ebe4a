using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// Starts the Chaos Castle games on schedule.
/// </summary>
[PlugIn]
[Display(Name = "Chaos Castle start", Description = "Opens the Chaos Castle entrances at the times of its timetable and plays the games.")]
[Guid("311CC8DB-DA30-4531-807D-6FD1FFF74ECD")]
public sealed class ChaosCastleStartPlugIn : MiniGameStartBasePlugIn<ChaosCastleStartConfiguration>
{
    /// <inheritdoc />
    public override MiniGameType Key => MiniGameType.ChaosCastle;

    /// <inheritdoc />
    public override object CreateDefaultConfig() => ChaosCastleStartConfiguration.Default;
}
