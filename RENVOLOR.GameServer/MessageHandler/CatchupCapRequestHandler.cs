namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.CatchupCap;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the catch-up cap window: the player gets the state of the active CatchupCapPlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddCatchupCapHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorCatchupCapRequest.SubCode] = (player, _) => CatchupCapPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendStateAsync(player, true) : ValueTask.CompletedTask;
}
