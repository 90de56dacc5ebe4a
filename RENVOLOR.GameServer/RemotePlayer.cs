namespace RENVOLOR.GameServer;

using System.Net;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameServer.RemoteView;
using RENVOLOR.Network;

/// <summary>
/// A player whose game client is connected over the network: what the game logic shows it goes out
/// through its views as packets, and leaving the game closes the connection.
/// </summary>
public sealed class RemotePlayer : Player, IHasIpAddress
{
    private Character? characterInWorld;

    /// <summary>
    /// Initializes a new instance of the <see cref="RemotePlayer"/> class.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <param name="connection">The connection of the game client.</param>
    public RemotePlayer(IGameContext gameContext, IConnection connection)
        : base(gameContext)
    {
        this.Connection = connection;
        this.ViewPlugIns.Add(new RenvolorStateViews(connection, this));
        this.ViewPlugIns.Add(new ChatView(connection));
        this.ViewPlugIns.Add(new CharacterViews(connection, this));
        this.ViewPlugIns.Add(new CastleSiegeViews(connection));
        this.ViewPlugIns.Add(new GuildViews(connection));
        this.ViewPlugIns.Add(new KanturuViews(connection, this));
        this.ViewPlugIns.Add(new MiniGameViews(connection));
        this.PlayerState.CurrentStateChanged += this.PublishWorldEntryAsync;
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

    /// <summary>
    /// Tells the event publisher of the game server when the selected character enters the world, and when it
    /// leaves it again (to the character selection, the login screen or by disconnecting).
    /// </summary>
    private async ValueTask PublishWorldEntryAsync(State previous, State current)
    {
        if (this.GameContext is not IGameServerContext server)
        {
            return;
        }

        if (current == GameLogic.PlayerState.EnteredWorld && this.characterInWorld is null && this.SelectedCharacter is { } character)
        {
            this.characterInWorld = character;
            await server.EventPublisher.PlayerEnteredGameAsync(server.Id, character.Id, character.Name).ConfigureAwait(false);
        }
        else if ((current == GameLogic.PlayerState.CharacterSelection || current == GameLogic.PlayerState.LoginScreen || current == GameLogic.PlayerState.Disconnected)
            && Interlocked.Exchange(ref this.characterInWorld, null) is { } left)
        {
            await server.EventPublisher.PlayerLeftGameAsync(server.Id, left.Id, left.Name, this.GuildStatus?.GuildId ?? 0).ConfigureAwait(false);
        }
    }
}
