namespace RENVOLOR.GameServer.RemoteView;

using RENVOLOR.GameLogic.Views.Guild;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The guild views of a player whose game client is connected over the network: 001 has no guild packet for them, so the
/// answer to a guild join request goes as a server message line ("guild join: Accepted", "Refused" or "GuildFull").
/// </summary>
public sealed class GuildViews : IGuildJoinResponsePlugIn
{
    private readonly IConnection _connection;

    /// <summary>
    /// Initializes a new instance of the <see cref="GuildViews"/> class.
    /// </summary>
    /// <param name="connection">The connection of the player's game client.</param>
    public GuildViews(IConnection connection) => this._connection = connection;

    /// <inheritdoc />
    public ValueTask ShowGuildJoinResponseAsync(GuildRequestAnswerResult result)
        => this._connection.SendServerMessageAsync((byte)MessageType.Information, $"guild join: {result}");
}
