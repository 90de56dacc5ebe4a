namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the missions window: the player gets the state of the active MissionsPlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddMissionsHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorMissionsRequest.SubCode] = (player, _) => MissionsPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendBoardAsync(player, true) : ValueTask.CompletedTask;
}
