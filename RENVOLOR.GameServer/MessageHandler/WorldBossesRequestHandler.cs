namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the world bosses window: the player gets the state of the active WorldBossesPlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddWorldBossesHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorWorldBossesRequest.SubCode] = (player, _) => WorldBossesPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendStateAsync(player, true) : ValueTask.CompletedTask;
}
