namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.ItemMarket;
using RENVOLOR.Network.Packets.ClientToServer;
using ActionType = RENVOLOR.Network.Packets.ClientToServer.RenvolorMarketCommand.RenvolorMarketActionType;

/// <summary>
/// The command of the market window: the state, listing the item of a bag slot, buying or cancelling a listing,
/// taking what is owed or paying the seller's or buyer's access; the active MarketPlugIn handles it.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddMarketHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorMarketCommandRef.SubCode] = (player, packet) =>
        {
            if (packet.Length < RenvolorMarketCommandRef.Length || MarketPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return ValueTask.CompletedTask;
            }

            RenvolorMarketCommandRef command = packet.Span;
            return command.Action switch
            {
                ActionType.Request => plugIn.SendStateAsync(player, true),
                ActionType.List => plugIn.ListItemAsync(player, command.Slot, (MarketCurrency)command.Currency, (int)command.Price),
                ActionType.Buy => plugIn.BuyAsync(player, command.ListingId),
                ActionType.Cancel => plugIn.CancelAsync(player, command.ListingId),
                ActionType.Claim => plugIn.ClaimAsync(player),
                ActionType.PayAccess => plugIn.PayAccessAsync(player, true),
                ActionType.PayBuyerAccess => plugIn.PayAccessAsync(player, false),
                _ => ValueTask.CompletedTask,
            };
        };
}
