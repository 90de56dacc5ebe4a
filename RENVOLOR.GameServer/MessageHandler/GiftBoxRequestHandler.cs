namespace RENVOLOR.GameServer;

using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns.GiftBox;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The request of the gift box window: its JSON is a GiftBoxRequest ("state" or "collect" of a letter); the game
/// actions answer with the gift box state under the same request id.
/// </summary>
public sealed partial class PacketHandler
{
    private readonly GiftBoxGameActions _giftBoxActions = new();

    partial void AddGiftBoxHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorGiftBoxRequestRef.SubCode] = async (player, packet) =>
        {
            if (packet.Length < RenvolorGiftBoxRequestRef.GetRequiredSize(0))
            {
                return;
            }

            var (requestId, json) = Read(packet.Span);
            GiftBoxRequest? request;
            try
            {
                request = JsonSerializer.Deserialize<GiftBoxRequest>(json, JsonSerializerOptions.Web);
            }
            catch (JsonException)
            {
                return;
            }

            if (request is not null && await this._giftBoxActions.HandleAsync(player, request).ConfigureAwait(false) is { } state)
            {
                await player.Connection.SendRenvolorGiftBoxStateAsync(requestId, state).ConfigureAwait(false);
            }

            static (uint RequestId, string Json) Read(Span<byte> span)
            {
                RenvolorGiftBoxRequestRef request = span;
                return (request.RequestId, request.Json);
            }
        };
}
