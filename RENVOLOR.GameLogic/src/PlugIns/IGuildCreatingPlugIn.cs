using System.Runtime.InteropServices;
using System.ComponentModel;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when a player is about to create a guild; a plug-in may cancel it.
/// </summary>
[PlugInPoint("Guild creating", "Plug-ins which are called when a player is about to create a guild; a plug-in may cancel it.")]
[Guid("D7BF47A7-3E60-A7D3-5E16-9A1E6928602B")]
public interface IGuildCreatingPlugIn
{
    /// <summary>
    /// Is called when a player is about to create a guild; a plug-in may cancel it.
    /// </summary>
    /// <param name="creator">The player who creates the guild.</param>
    /// <param name="eventArgs">The event arguments; set Cancel to refuse.</param>
    ValueTask GuildCreatingAsync(Player creator, CancelEventArgs eventArgs);
}
