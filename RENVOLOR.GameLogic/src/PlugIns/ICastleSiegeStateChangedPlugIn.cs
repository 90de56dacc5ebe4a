using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when the state of the castle siege changed.
/// </summary>
[PlugInPoint("Castle siege state changed", "Plug-ins which are called when the state of the castle siege changed.")]
[System.Runtime.InteropServices.Guid("DCED00E4-DEAB-49FF-9101-54D404300E60")]
public interface ICastleSiegeStateChangedPlugIn
{
    /// <summary>
    /// Is called when the state of the castle siege changed.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <param name="castleSiege">The castle siege, already in its new state.</param>
    /// <param name="previousState">The state before the change.</param>
    ValueTask CastleSiegeStateChangedAsync(RENVOLOR.GameLogic.IGameContext gameContext, RENVOLOR.GameLogic.CastleSiege.CastleSiegeContext castleSiege, RENVOLOR.DataModel.Configuration.CastleSiegeState previousState);
}
