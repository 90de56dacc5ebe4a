namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.UltimateAutoPlay;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the ultimate auto-play state: the player gets the policy of the UltimateAutoPlayPlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddUltimateAutoPlayHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorUltimateAutoPlayRequestRef.SubCode] = (player, _) => UltimateAutoPlayPlugIn.SendPolicyAsync(player);
}
