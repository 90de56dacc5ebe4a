namespace RENVOLOR.Interfaces;

/// <summary>
/// A game server.
/// </summary>
public interface IGameServer : IManageableServer
{
    /// <summary>
    /// Shows a message to every player of this server.
    /// </summary>
    ValueTask SendGlobalMessageAsync(string message, MessageType messageType);

    /// <summary>
    /// Disconnects the player of the account from this server.
    /// </summary>
    /// <returns><c>true</c> if a player of the account was on this server.</returns>
    ValueTask<bool> DisconnectAccountAsync(string loginName);

    /// <summary>
    /// Bans the account of the character which is on this server and disconnects its player.
    /// </summary>
    /// <returns><c>true</c> if the character was on this server and its account is banned.</returns>
    ValueTask<bool> BanPlayerAsync(string characterName);
}
