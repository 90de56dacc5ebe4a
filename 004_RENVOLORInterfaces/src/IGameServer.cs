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
}
