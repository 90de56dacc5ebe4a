namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.TeleportNpc;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The command of the teleport NPC window: action 0 asks for the state, any other teleports to the destination;
/// the active TeleportNpcPlugIn handles it.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddTeleportNpcHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorTeleportNpcCommandRef.SubCode] = (player, packet) =>
        {
            if (packet.Length <= 5 || TeleportNpcPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return ValueTask.CompletedTask;
            }

            RenvolorTeleportNpcCommandRef command = packet.Span;
            return plugIn.HandleCommandAsync(player, command.Action, command.DestinationId);
        };
}
