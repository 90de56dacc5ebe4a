namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the gift codes window: the player gets the state of the active GiftCodesPlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddGiftCodesHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorGiftCodesRequest.SubCode] = (player, _) => GiftCodesPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendStateAsync(player, true) : ValueTask.CompletedTask;
}
