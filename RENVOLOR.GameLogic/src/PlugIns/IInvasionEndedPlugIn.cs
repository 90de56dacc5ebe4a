using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when invasion ended.
/// </summary>
[PlugInPoint("Invasion ended", "Plug-ins which are called when invasion ended.")]
[System.Runtime.InteropServices.Guid("73511A6C-4728-8B49-CE6C-ADB08594CFE5")]
public interface IInvasionEndedPlugIn
{
    /// <summary>
    /// Is called when invasion ended.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <param name="invasion">The invasion.</param>
    /// <param name="maps">The maps.</param>
    ValueTask InvasionEndedAsync(RENVOLOR.GameLogic.IGameContext gameContext, IPeriodicTaskPlugIn invasion, System.Collections.Generic.IReadOnlyCollection<RENVOLOR.DataModel.Configuration.GameMapDefinition> maps);
}
