namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Guilds;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the guilds window: the player gets the state of the active GuildsPlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddGuildsHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorGuildsRequest.SubCode] = (player, _) => GuildsPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendStateAsync(player, true) : ValueTask.CompletedTask;
}
