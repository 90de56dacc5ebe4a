namespace RENVOLOR.GameServer.RemoteView;

using RENVOLOR.GameLogic.Views;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The chat view of a player whose game client is connected over the network: a chat line (of the players around, a
/// whisper, a stored or another season's whisper) goes to the client as the chat line packet, with its sender and type.
/// </summary>
public sealed class ChatView : IChatViewPlugIn
{
    private readonly IConnection _connection;

    /// <summary>
    /// Initializes a new instance of the <see cref="ChatView"/> class.
    /// </summary>
    /// <param name="connection">The connection of the player's game client.</param>
    public ChatView(IConnection connection) => this._connection = connection;

    /// <inheritdoc />
    public ValueTask ChatMessageAsync(string message, string sender, ChatMessageType type)
        => this._connection.SendChatLineAsync((byte)type, sender, message);
}
