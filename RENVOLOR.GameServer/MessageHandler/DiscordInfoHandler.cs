namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.Discord;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The request of the Discord integration info: the invitation of the game server's Discord integration; no account
/// is ever linked (Discord is a stand-in).
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddDiscordInfoHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[DiscordIntegrationInfoRequestRef.SubCode] = (player, packet) =>
        {
            var inviteUrl = DiscordIntegrationFeaturePlugIn.GetConfiguration(player.GameContext)?.InviteUrl ?? string.Empty;
            return player.Connection.SendAsync(() =>
            {
                var span = player.Connection.Output.GetSpan(DiscordIntegrationInfoRef.Length)[..DiscordIntegrationInfoRef.Length];
                span.Clear();
                _ = new DiscordIntegrationInfoRef(span) { InviteUrl = inviteUrl };
                return DiscordIntegrationInfoRef.Length;
            });
        };
}
