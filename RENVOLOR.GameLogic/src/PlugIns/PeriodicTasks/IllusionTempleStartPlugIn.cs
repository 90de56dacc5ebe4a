using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// Starts the Illusion Temple games on schedule.
/// </summary>
[PlugIn]
[Display(Name = "Illusion Temple start", Description = "Opens the Illusion Temple entrances at the times of its timetable and plays the games.")]
[Guid("0889C4C3-514B-49BF-B0D8-CA75E092660C")]
public sealed class IllusionTempleStartPlugIn : MiniGameStartBasePlugIn<IllusionTempleStartConfiguration>
{
    /// <inheritdoc />
    public override MiniGameType Key => MiniGameType.IllusionTemple;

    /// <inheritdoc />
    public override object CreateDefaultConfig() => IllusionTempleStartConfiguration.Default;

    /// <inheritdoc />
    protected override MiniGameContext CreateContext(MiniGameDefinition definition, IGameContext gameContext, GameMap map) => new IllusionTempleContext(definition, gameContext, map);
}
