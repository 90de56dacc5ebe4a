using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when mini game ended.
/// </summary>
[PlugInPoint("Mini game ended", "Plug-ins which are called when mini game ended.")]
[System.Runtime.InteropServices.Guid("56166F80-E9ED-D904-E13D-DF9300299AE4")]
public interface IMiniGameEndedPlugIn
{
    /// <summary>
    /// Is called when mini game ended.
    /// </summary>
    /// <param name="miniGame">The mini game.</param>
    /// <param name="winner">The winner.</param>
    /// <param name="finishers">The finishers.</param>
    ValueTask MiniGameEndedAsync(RENVOLOR.GameLogic.MiniGames.MiniGameContext miniGame, RENVOLOR.GameLogic.Player? winner, System.Collections.Generic.IReadOnlyCollection<RENVOLOR.GameLogic.Player> finishers);
}
