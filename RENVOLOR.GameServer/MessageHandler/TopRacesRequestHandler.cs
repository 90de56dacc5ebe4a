namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.TopRaces;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the top races window: the player gets the state of the active TopRacesPlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddTopRacesHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorTopRacesRequest.SubCode] = (player, _) => TopRacesPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendStateAsync(player, true) : ValueTask.CompletedTask;
}
