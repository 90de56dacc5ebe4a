namespace RENVOLOR.GameServer;

using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The request of the VIP window: its JSON is a VipGameRequest ("state", "daily" or "purchase"); the active
/// VipPlugIn's actions answer with the VIP state under the same request id.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddVipHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorVipRequestRef.SubCode] = async (player, packet) =>
        {
            if (packet.Length < RenvolorVipRequestRef.GetRequiredSize(0) || VipPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return;
            }

            var (requestId, json) = Read(packet.Span);
            VipGameRequest? request;
            try
            {
                request = JsonSerializer.Deserialize<VipGameRequest>(json, JsonSerializerOptions.Web);
            }
            catch (JsonException)
            {
                return;
            }

            if (request is not null && await plugIn.CreateActions().HandleAsync(player, request).ConfigureAwait(false) is { } state)
            {
                await player.Connection.SendRenvolorVipStateAsync(requestId, state).ConfigureAwait(false);
            }

            static (uint RequestId, string Json) Read(Span<byte> span)
            {
                RenvolorVipRequestRef request = span;
                return (request.RequestId, request.Json);
            }
        };
}
