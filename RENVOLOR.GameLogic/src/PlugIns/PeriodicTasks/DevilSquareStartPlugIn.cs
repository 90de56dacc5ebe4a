using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// Starts the Devil Square games on schedule.
/// </summary>
[PlugIn]
[Display(Name = "Devil Square start", Description = "Opens the Devil Square entrances at the times of its timetable and plays the games.")]
[Guid("00BFEF69-AD72-44E0-B3A3-23906CFC1D4B")]
public sealed class DevilSquareStartPlugIn : MiniGameStartBasePlugIn<DevilSquareStartConfiguration>
{
    /// <inheritdoc />
    public override MiniGameType Key => MiniGameType.DevilSquare;

    /// <inheritdoc />
    public override object CreateDefaultConfig() => DevilSquareStartConfiguration.Default;
}
