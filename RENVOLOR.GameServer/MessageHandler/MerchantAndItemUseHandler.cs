namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlayerActions.Items;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The purchase of an item of the opened merchant's store (<see cref="BuyNpcItemAction"/>), the sale of an inventory
/// item to it (<see cref="SellItemToNpcAction"/>), the use (<see cref="ItemConsumeAction"/>) and the drop
/// (<see cref="DropItemAction"/>) of an inventory item. 001 has no packet for them; the answers are the lines of the
/// inventory, money and messages which the actions show.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddMerchantAndItemUseHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        handlers[(NpcItemBuyRequestRef.Code, NpcItemBuyRequestRef.SubCode)] = (player, packet) =>
            packet.Length < NpcItemBuyRequestRef.Length ? ValueTask.CompletedTask : new BuyNpcItemAction().BuyItemAsync(player, ((NpcItemBuyRequestRef)packet.Span).Slot);
        handlers[(NpcItemSellRequestRef.Code, NpcItemSellRequestRef.SubCode)] = (player, packet) =>
            packet.Length < NpcItemSellRequestRef.Length ? ValueTask.CompletedTask : new SellItemToNpcAction().SellItemAsync(player, ((NpcItemSellRequestRef)packet.Span).Slot);
        handlers[(ItemConsumeRequestRef.Code, ItemConsumeRequestRef.SubCode)] = (player, packet) =>
            packet.Length < ItemConsumeRequestRef.Length ? ValueTask.CompletedTask : new ItemConsumeAction().ConsumeItemAsync(player, ((ItemConsumeRequestRef)packet.Span).Slot);
        handlers[(ItemDropRequestRef.Code, ItemDropRequestRef.SubCode)] = (player, packet) =>
            packet.Length < ItemDropRequestRef.Length ? ValueTask.CompletedTask : new DropItemAction().DropItemAsync(player, ((ItemDropRequestRef)packet.Span).Slot);
    }
}
