using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when mini game started.
/// </summary>
[PlugInPoint("Mini game started", "Plug-ins which are called when mini game started.")]
[System.Runtime.InteropServices.Guid("CBDA2CD8-36E5-652C-8266-FC6BD2E7130B")]
public interface IMiniGameStartedPlugIn
{
    /// <summary>
    /// Is called when mini game started.
    /// </summary>
    /// <param name="miniGame">The mini game.</param>
    /// <param name="players">The players.</param>
    ValueTask MiniGameStartedAsync(RENVOLOR.GameLogic.MiniGames.MiniGameContext miniGame, System.Collections.Generic.IReadOnlyCollection<RENVOLOR.GameLogic.Player> players);
}
