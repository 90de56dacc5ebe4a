namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The command of the leftovers window, its actions numbered in the order of the plug-in's description (chosen):
/// 0 asks for the state, 1 combines the recipe Id, 2 takes the exchange offer Id; the active
/// CombiningLeftoversPlugIn handles it.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddLeftoversHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorLeftoversCommand.SubCode] = (player, packet) =>
        {
            if (packet.Length < RenvolorLeftoversCommand.GetRequiredSize(0) - 1 || CombiningLeftoversPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return ValueTask.CompletedTask;
            }

            RenvolorLeftoversCommand command = packet;
            return command.Action switch
            {
                0 => plugIn.SendStateAsync(player, true),
                1 => plugIn.CombineAsync(player, command.Id),
                2 => plugIn.ExchangeAsync(player, command.Id),
                _ => ValueTask.CompletedTask,
            };
        };
}
