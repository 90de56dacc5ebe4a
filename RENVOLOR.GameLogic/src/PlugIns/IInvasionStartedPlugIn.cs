using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when invasion started.
/// </summary>
[PlugInPoint("Invasion started", "Plug-ins which are called when invasion started.")]
[System.Runtime.InteropServices.Guid("5CD0A7DD-20F8-56F4-00F5-9E7408355AF4")]
public interface IInvasionStartedPlugIn
{
    /// <summary>
    /// Is called when invasion started.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <param name="invasion">The invasion.</param>
    /// <param name="maps">The maps.</param>
    ValueTask InvasionStartedAsync(RENVOLOR.GameLogic.IGameContext gameContext, IPeriodicTaskPlugIn invasion, System.Collections.Generic.IReadOnlyCollection<RENVOLOR.DataModel.Configuration.GameMapDefinition> maps);
}
