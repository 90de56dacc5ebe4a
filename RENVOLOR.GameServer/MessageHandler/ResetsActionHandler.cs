/*
 * Turns a reset options window action packet into one call on the active ResetOptionsPlugIn,
 * chosen by the packet's action type. It is registered in the F5 sub code table, and its
 * completion is awaited by the packet handler.
 */
namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.ResetOptions;
using RENVOLOR.Network.Packets.ClientToServer;
using ActionType = RENVOLOR.Network.Packets.ClientToServer.RenvolorResetsAction.RenvolorResetsActionType;

/// <summary>
/// The action of the reset options window: a reset, a relife, turning the delegated reset on or off, or the
/// reset plan; the active ResetOptionsPlugIn handles it.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddResetsActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorResetsActionRef.SubCode] = async (player, packet) =>
        {
            // The length check comes first, so the action is read only from a packet as long as
            // the whole structure. A missing plug-in also drops the packet, with no answer.
            if (packet.Length < RenvolorResetsActionRef.Length || ResetOptionsPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return;
            }

            // An action value with no case below is ignored.
            switch (((RenvolorResetsActionRef)packet.Span).Action)
            {
                case ActionType.Reset:
                    await plugIn.ResetAsync(player).ConfigureAwait(false);
                    break;
                case ActionType.Relife:
                    await plugIn.RelifeAsync(player).ConfigureAwait(false);
                    break;
                case ActionType.DelegatedOn:
                    // Both delegated cases pass true as the third argument; only the second
                    // argument tells on from off.
                    await plugIn.SetDelegatedAsync(player, true, true).ConfigureAwait(false);
                    break;
                case ActionType.DelegatedOff:
                    await plugIn.SetDelegatedAsync(player, false, true).ConfigureAwait(false);
                    break;
                case ActionType.Info:
                    await plugIn.InfoAsync(player).ConfigureAwait(false);
                    break;
            }
        };
}
