namespace RENVOLOR.GameServer;

using System.Net;
using RENVOLOR.GameLogic;
using RENVOLOR.GameServer.RemoteView;
using RENVOLOR.Network;

/// <summary>
/// A player whose game client is connected over the network: what the game logic shows it goes out
/// through its views as packets, and leaving the game closes the connection.
/// </summary>
public sealed class RemotePlayer : Player, IHasIpAddress
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RemotePlayer"/> class.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <param name="connection">The connection of the game client.</param>
    public RemotePlayer(IGameContext gameContext, IConnection connection)
        : base(gameContext)
    {
        this.Connection = connection;
        this.ViewPlugIns.Add(new RenvolorStateViews(connection));
    }

    /// <summary>Gets the connection of the game client.</summary>
    public IConnection Connection { get; }

    /// <summary>Gets the IP address of the game client.</summary>
    public string? IpAddress => (this.Connection.EndPoint as IPEndPoint)?.Address.ToString();

    /// <inheritdoc />
    public override bool IsConnected => base.IsConnected && this.Connection.Connected;

    /// <inheritdoc />
    public override async ValueTask DisconnectAsync()
    {
        await base.DisconnectAsync().ConfigureAwait(false);
        if (this.Connection.Connected)
        {
            await this.Connection.DisconnectAsync().ConfigureAwait(false);
        }
    }
}
