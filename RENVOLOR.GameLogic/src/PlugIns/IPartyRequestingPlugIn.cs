using System.ComponentModel;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which are called when a player requests a party with another player,
/// and when the other player accepts it. They can deny the party.
/// </summary>
[PlugInPoint("Party requesting", "Plugins which are called when a player requests a party with another player, and when the other player accepts it. They can deny the party.")]
[System.Runtime.InteropServices.GuidAttribute("5B9E2C81-4A37-4F60-9D12-8C3E7A1B6F24")]
public interface IPartyRequestingPlugIn
{
    /// <summary>
    /// Executed before a party between two players is performed.
    /// </summary>
    /// <param name="requester">The player who requests the party. For the accept request, this is the player who requested the party, and the target the player who accepts it.</param>
    /// <param name="target">The player the party is requested with. For the accept request, this is the player who accepts the party.</param>
    /// <param name="eventArgs">The event arguments. When <see cref="CancelEventArgs.Cancel"/> is set to <c>true</c>,
    /// the party is denied with a neutral 'Not Ready' reason.</param>
    ValueTask PartyRequestingAsync(Player requester, Player target, CancelEventArgs eventArgs);
}
