using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.Views.NPC;

/// <summary>
/// The view which opens the window of an NPC.
/// </summary>
public interface IOpenNpcWindowPlugIn : IViewPlugIn
{
    /// <summary>
    /// Opens the window.
    /// </summary>
    /// <param name="window">The window.</param>
    ValueTask OpenNpcWindowAsync(NpcWindow window);
}
