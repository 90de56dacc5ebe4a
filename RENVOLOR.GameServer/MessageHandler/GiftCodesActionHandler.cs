namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.Network.Packets.ClientToServer;
using ActionType = RENVOLOR.Network.Packets.ClientToServer.RenvolorGiftCodesAction.RenvolorGiftCodesActionType;

/// <summary>
/// The action of the gift codes window: redeeming the code of the argument or claiming the rewards;
/// the active GiftCodesPlugIn handles it and answers with the state.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddGiftCodesActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorGiftCodesActionRef.SubCode] = async (player, packet) =>
        {
            if (packet.Length <= 4 || GiftCodesPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return;
            }

            RenvolorGiftCodesActionRef action = packet.Span;
            var (type, argument) = (action.Action, action.Argument);
            if (type == ActionType.Redeem)
            {
                await plugIn.RedeemAsync(player, argument, true).ConfigureAwait(false);
            }
            else if (type == ActionType.ClaimRewards)
            {
                await plugIn.ClaimAsync(player).ConfigureAwait(false);
            }
        };
}
