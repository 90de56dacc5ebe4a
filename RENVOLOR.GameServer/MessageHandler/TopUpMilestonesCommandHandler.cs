namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.TopUpMilestones;
using RENVOLOR.Network.Packets.ClientToServer;
using ActionType = RENVOLOR.Network.Packets.ClientToServer.RenvolorTopUpMilestonesCommand.RenvolorTopUpMilestonesActionType;

/// <summary>
/// The command of the top-up milestones window: the state, claiming the milestone of the argument or taking
/// what is owed; the active TopUpMilestonesPlugIn handles it and answers with the state.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddTopUpMilestonesHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorTopUpMilestonesCommandRef.SubCode] = async (player, packet) =>
        {
            if (packet.Length <= 4 || TopUpMilestonesPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return;
            }

            RenvolorTopUpMilestonesCommandRef command = packet.Span;
            var (type, argument) = (command.Action, command.Argument);
            switch (type)
            {
                case ActionType.Request:
                    await plugIn.SendStateAsync(player, true).ConfigureAwait(false);
                    break;
                case ActionType.Claim:
                    await plugIn.ClaimAsync(player, argument).ConfigureAwait(false);
                    break;
                case ActionType.TakeOwed:
                    await plugIn.TakeOwedAsync(player).ConfigureAwait(false);
                    break;
            }
        };
}
