namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.ResetOptions;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the reset options window: the player gets the state of the active ResetOptionsPlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddResetsHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorResetsRequest.SubCode] = (player, _) => ResetOptionsPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendStateAsync(player, true) : ValueTask.CompletedTask;
}
