namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Community;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the community window: the player gets the state of the active CommunityPlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddCommunityHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorCommunityRequest.SubCode] = (player, _) => CommunityPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendStateAsync(player, true) : ValueTask.CompletedTask;
}
