namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Marriage;
using RENVOLOR.Network.Packets.ClientToServer;
using ActionType = RENVOLOR.Network.Packets.ClientToServer.RenvolorMarriageCommand.RenvolorMarriageActionType;

/// <summary>
/// The command of the marriage window: the state, a proposal (the argument names the partner), accepting or
/// declining it, a divorce, the title (the argument) or the teleport to the spouse; the active MarriagePlugIn handles it.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddMarriageHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorMarriageCommandRef.SubCode] = (player, packet) =>
        {
            if (packet.Length < RenvolorMarriageCommandRef.Length || MarriagePlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return ValueTask.CompletedTask;
            }

            RenvolorMarriageCommandRef command = packet.Span;
            return command.Action switch
            {
                ActionType.Request => plugIn.SendStateAsync(player, true),
                ActionType.Propose => plugIn.ProposeAsync(player, command.Argument),
                ActionType.Accept => plugIn.AcceptAsync(player),
                ActionType.Decline => plugIn.DeclineAsync(player),
                ActionType.Divorce => plugIn.DivorceAsync(player),
                ActionType.SetTitle => plugIn.SetTitleAsync(player, command.Argument),
                ActionType.TeleportToSpouse => plugIn.TeleportToSpouseAsync(player),
                _ => ValueTask.CompletedTask,
            };
        };
}
