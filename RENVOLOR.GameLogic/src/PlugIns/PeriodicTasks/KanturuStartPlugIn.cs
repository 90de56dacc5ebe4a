using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.MiniGames.Kanturu;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// Starts the Kanturu games on schedule.
/// </summary>
[PlugIn]
[Display(Name = "Kanturu start", Description = "Opens the Kanturu entrance at the times of its timetable and plays the games through their phases.")]
[Guid("8F1D6A2E-3B5C-4E7A-9D08-4C6B2A1F7E93")]
public sealed class KanturuStartPlugIn : MiniGameStartBasePlugIn<KanturuStartConfiguration>
{
    /// <inheritdoc />
    public override MiniGameType Key => MiniGameType.Kanturu;

    /// <inheritdoc />
    public override object CreateDefaultConfig() => KanturuStartConfiguration.Default;

    /// <inheritdoc />
    protected override MiniGameContext CreateContext(MiniGameDefinition definition, IGameContext gameContext, GameMap map) => new KanturuContext(definition, gameContext, map, this.EffectiveConfiguration.Phases);
}
