namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.LuckyNumber;
using RENVOLOR.Network.Packets.ClientToServer;
using ActionType = RENVOLOR.Network.Packets.ClientToServer.RenvolorLuckyNumberCommand.RenvolorLuckyNumberActionType;

/// <summary>
/// The command of the lucky number popup: the state, picking the number or taking what is owed;
/// the active LuckyNumberPlugIn handles it and answers with the state.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddLuckyNumberHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorLuckyNumberCommandRef.SubCode] = (player, packet) =>
        {
            if (packet.Length < RenvolorLuckyNumberCommandRef.Length || LuckyNumberPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return ValueTask.CompletedTask;
            }

            RenvolorLuckyNumberCommandRef command = packet.Span;
            return command.Action switch
            {
                ActionType.Request => plugIn.SendStateAsync(player, true),
                ActionType.Pick => plugIn.PickAsync(player, (int)command.Number),
                ActionType.ClaimOwed => plugIn.ClaimOwedAsync(player),
                _ => ValueTask.CompletedTask,
            };
        };
}
