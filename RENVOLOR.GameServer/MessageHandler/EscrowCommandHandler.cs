namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Escrow;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The command of the escrow window: opening it (the payload pre-fills the buyer), creating a contract (the payload is
/// its JSON) or acting on the contract whose id is the payload; the active EscrowContractsPlugIn handles it and answers
/// with the state.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddEscrowHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorEscrowCommandRef.SubCode] = (player, packet) =>
        {
            if (packet.Length <= 5 || EscrowContractsPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return ValueTask.CompletedTask;
            }

            RenvolorEscrowCommandRef command = packet.Span;
            var (action, payload) = (command.Action, command.Payload);
            return action is EscrowContractsPlugIn.OpenAction or EscrowContractsPlugIn.CreateAction
                ? plugIn.HandlePacketAsync(player, action, null, payload)
                : plugIn.HandlePacketAsync(player, action, payload, null);
        };
}
