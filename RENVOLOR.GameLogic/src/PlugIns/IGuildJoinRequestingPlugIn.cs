using System.Runtime.InteropServices;
using System.ComponentModel;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when a player requests to join a guild; a plug-in may cancel it.
/// </summary>
[PlugInPoint("Guild join requesting", "Plug-ins which are called when a player requests to join a guild; a plug-in may cancel it.")]
[Guid("C962FC7A-191B-C006-45A0-325B78A13E20")]
public interface IGuildJoinRequestingPlugIn
{
    /// <summary>
    /// Is called when a player requests to join a guild; a plug-in may cancel it.
    /// </summary>
    /// <param name="requester">The requesting player.</param>
    /// <param name="guildMaster">The master of the guild.</param>
    /// <param name="eventArgs">The event arguments; set Cancel to refuse.</param>
    ValueTask GuildJoinRequestingAsync(Player requester, Player guildMaster, CancelEventArgs eventArgs);
}
