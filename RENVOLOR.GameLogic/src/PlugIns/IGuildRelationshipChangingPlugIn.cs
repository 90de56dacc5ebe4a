using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when guild relationship changing.
/// </summary>
[PlugInPoint("Guild relationship changing", "Plug-ins which are called when guild relationship changing.")]
[System.Runtime.InteropServices.Guid("958FC2D2-34A4-8A9B-1F8E-80B1421586AB")]
public interface IGuildRelationshipChangingPlugIn
{
    /// <summary>
    /// Is called when guild relationship changing.
    /// </summary>
    /// <param name="requester">The requester.</param>
    /// <param name="targetGuildMaster">The target guild master.</param>
    /// <param name="relationshipType">The relationship type.</param>
    /// <param name="requestType">The request type.</param>
    /// <param name="eventArgs">The event args.</param>
    ValueTask GuildRelationshipChangingAsync(RENVOLOR.GameLogic.Player requester, RENVOLOR.GameLogic.Player targetGuildMaster, RENVOLOR.GameLogic.Views.Guild.GuildRelationshipType relationshipType, RENVOLOR.GameLogic.Views.Guild.GuildRelationshipRequestType requestType, System.ComponentModel.CancelEventArgs eventArgs);
}
