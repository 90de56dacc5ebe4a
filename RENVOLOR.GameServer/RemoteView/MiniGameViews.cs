namespace RENVOLOR.GameServer.RemoteView;

using RENVOLOR.GameLogic.Views.World;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The mini game views of a player whose game client is connected over the network: the state of a Blood Castle or
/// Chaos Castle game goes as 001's Blood Castle state (C1 9B).
/// </summary>
public sealed class MiniGameViews : IMiniGameStateViewPlugIn
{
    private readonly IConnection _connection;

    /// <summary>
    /// Initializes a new instance of the <see cref="MiniGameViews"/> class.
    /// </summary>
    /// <param name="connection">The connection of the player's game client.</param>
    public MiniGameViews(IConnection connection) => this._connection = connection;

    /// <inheritdoc />
    public ValueTask ShowMiniGameStateAsync(BloodCastleState.Status state, ushort secondsLeft, ushort killsNeeded, ushort kills)
        => this._connection.SendBloodCastleStateAsync(state, secondsLeft, killsNeeded, kills);
}
