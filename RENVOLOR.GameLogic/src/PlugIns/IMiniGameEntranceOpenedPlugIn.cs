using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when mini game entrance opened.
/// </summary>
[PlugInPoint("Mini game entrance opened", "Plug-ins which are called when mini game entrance opened.")]
[System.Runtime.InteropServices.Guid("45DAC751-D578-E4DA-4CB7-50BD2B5C90DD")]
public interface IMiniGameEntranceOpenedPlugIn
{
    /// <summary>
    /// Is called when mini game entrance opened.
    /// </summary>
    /// <param name="miniGame">The mini game.</param>
    ValueTask MiniGameEntranceOpenedAsync(RENVOLOR.GameLogic.MiniGames.MiniGameContext miniGame);
}
