namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.PlayerRanking;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The command of the ranking window, its actions numbered in the order of the plug-in's description (chosen):
/// 0 asks for the ranking state, 1 distributes stat points as the bulk add-stats window's Payload says; the
/// PlayerRankingPlugIn handles it.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddRankingHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorRankingCommandRef.SubCode] = (player, packet) =>
        {
            if (packet.Length < RenvolorRankingCommandRef.GetRequiredSize(0) - 1 || PlayerRankingPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return ValueTask.CompletedTask;
            }

            RenvolorRankingCommandRef command = packet.Span;
            return command.Action switch
            {
                0 => plugIn.SendStateAsync(player, true),
                1 => plugIn.HandleBulkAddStatsAsync(player, command.Payload),
                _ => ValueTask.CompletedTask,
            };
        };
}
