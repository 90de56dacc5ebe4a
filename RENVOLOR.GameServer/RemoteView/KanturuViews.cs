namespace RENVOLOR.GameServer.RemoteView;

using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.MiniGames.Kanturu;
using RENVOLOR.GameLogic.Views.World;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The views of a Kanturu game of a player whose game client is connected over the network: the state of the refinery
/// event goes as 001's Kanturu refinery state; the end of a transition's map change tells the client the map and
/// position the player is at, as entering the world does (001 has no map change packet).
/// </summary>
public sealed class KanturuViews : IKanturuStateViewPlugIn, IMapChangePlugIn
{
    private readonly IConnection _connection;
    private readonly Player _player;

    /// <summary>
    /// Initializes a new instance of the <see cref="KanturuViews"/> class.
    /// </summary>
    /// <param name="connection">The connection of the player's game client.</param>
    /// <param name="player">The player.</param>
    public KanturuViews(IConnection connection, Player player)
    {
        this._connection = connection;
        this._player = player;
    }

    /// <inheritdoc />
    public ValueTask ShowStateAsync(KanturuState state, byte detailState) => this._connection.SendKanturuRefineryStateAsync((byte)state, detailState);

    /// <inheritdoc />
    public ValueTask MapChangeFailedAsync()
        => this._player.CurrentMap is { } map
            ? this._connection.SendEnteredWorldAsync(map.MapId, this._player.Position.X, this._player.Position.Y, this._player.Name)
            : ValueTask.CompletedTask;
}
