namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The cash shop's open, close and buy go to the <see cref="CashShopAction"/>. An opened shop is answered with 001's
/// buy possibility result (after the coins and packages), a bought package with 001's item left count (after the
/// purchase's lines and the coins); a refusal with its message.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddCashShopHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        handlers[(CashShopOpenRequestRef.Code, CashShopOpenRequestRef.SubCode)] = async (player, packet) =>
        {
            if (packet.Length < CashShopOpenRequestRef.Length || player.SelectedCharacter is null)
            {
                return;
            }

            if (!((CashShopOpenRequestRef)packet.Span).Open)
            {
                new CashShopAction().Close(player);
            }
            else if (await new CashShopAction().OpenAsync(player).ConfigureAwait(false))
            {
                await player.Connection.SendCashShopBuyPossibilityResultAsync().ConfigureAwait(false);
            }
        };
        handlers[(CashShopBuyRequestRef.Code, CashShopBuyRequestRef.SubCode)] = async (player, packet) =>
        {
            if (packet.Length < CashShopBuyRequestRef.Length || player.SelectedCharacter is null)
            {
                return;
            }

            if (await new CashShopAction().BuyAsync(player, ((CashShopBuyRequestRef)packet.Span).PackageNumber).ConfigureAwait(false))
            {
                await player.Connection.SendCashShopItemLeftCountAsync().ConfigureAwait(false);
            }
        };
    }
}
