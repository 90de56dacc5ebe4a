namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The gift code redeemed in the window with the device id; the active GiftCodesPlugIn handles it and answers with the state.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddGiftCodeRedeemHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorGiftCodeRedeemExtendedRef.SubCode] = async (player, packet) =>
        {
            if (packet.Length < RenvolorGiftCodeRedeemExtendedRef.Length || GiftCodesPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return;
            }

            RenvolorGiftCodeRedeemExtendedRef redeem = packet.Span;
            var (code, deviceId) = (redeem.GiftCode, redeem.DeviceId);
            await plugIn.RedeemAsync(player, code, true, deviceId).ConfigureAwait(false);
        };
}
