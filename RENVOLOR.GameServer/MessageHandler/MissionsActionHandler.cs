namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.Network.Packets.ClientToServer;
using ActionType = RENVOLOR.Network.Packets.ClientToServer.RenvolorMissionsAction.RenvolorMissionsActionType;

/// <summary>
/// The action of the missions window: claiming a mission (the argument is its id), the streak bonus or the
/// calendar reward, or entering an invite; the active MissionsPlugIn handles it and answers with the board.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddMissionsActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorMissionsActionRef.SubCode] = async (player, packet) =>
        {
            if (packet.Length <= 4 || MissionsPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return;
            }

            RenvolorMissionsActionRef action = packet.Span;
            var (type, argument) = (action.Action, action.Argument);
            switch (type)
            {
                case ActionType.ClaimMission:
                    await plugIn.ClaimMissionAsync(player, argument).ConfigureAwait(false);
                    break;
                case ActionType.ClaimStreak:
                    await plugIn.ClaimStreakAsync(player).ConfigureAwait(false);
                    break;
                case ActionType.ClaimCalendar:
                    await plugIn.ClaimCalendarAsync(player).ConfigureAwait(false);
                    break;
                case ActionType.EnterInvite:
                    await plugIn.EnterInviteAsync(player, argument).ConfigureAwait(false);
                    break;
            }
        };
}
