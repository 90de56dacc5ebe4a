namespace RENVOLOR.GameServer;

using System.Text.Json;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The arena travel request (C1 F5 52), which the arena herald's window sends and the arena rules let pass: action 0
/// asks for the state, 1 joins and 2 leaves the queue of the index (0 ranked duels, 1 team fights, 2 battle royale,
/// 3 guild war, in the order of the arena plug-in's description), 3 buys the arena shop's stock item of the index.
/// The answer (F5 53) holds the result line of a join or purchase in the player's language (whether a leave
/// found the player queued), the states of the four and the shop's.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddArenaTravelHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorArenaTravelRequestRef.SubCode] = async (player, packet) =>
        {
            if (packet.Length < RenvolorArenaTravelRequestRef.Length)
            {
                return;
            }

            var (action, index) = ReadArenaTravel(packet.Span);
            var arena = ArenaPlugIn.Get(player.GameContext);
            var shop = ArenaShopPlugIn.Get(player.GameContext);
            (string En, string Vi)? result = (action, index, arena) switch
            {
                (1, 0, { } a) => a.Duels.Join(player),
                (1, 1, { } a) => a.Teams.Join(player),
                (1, 2, { } a) => a.Royale.Join(player),
                (1, 3, { } a) => a.GuildWar.Join(player),
                (3, _, _) when shop is not null => await shop.BuyAsync(player, index).ConfigureAwait(false),
                _ => null,
            };
            bool? left = (action, index, arena) switch
            {
                (2, 0, { } a) => a.Duels.Leave(player),
                (2, 1, { } a) => a.Teams.Leave(player),
                (2, 2, { } a) => a.Royale.Leave(player),
                (2, 3, { } a) => a.GuildWar.Leave(player),
                _ => null,
            };
            var json = JsonSerializer.Serialize(new
            {
                action,
                index,
                message = result is { } r ? (player.Culture.TwoLetterISOLanguageName == "vi" ? r.Vi : r.En) : null,
                left,
                duels = arena?.Duels.StateOf(player),
                teams = arena?.Teams.StateOf(player),
                royale = arena?.Royale.StateOf(player),
                guildWar = arena?.GuildWar.StateOf(player),
                shop = shop?.StateOf(player),
            });
            await player.InvokeViewPlugInAsync<IRenvolorArenaTravelViewPlugIn>(p => p.ShowArenaTravelAsync(json)).ConfigureAwait(false);
        };

    private static (byte Action, byte Index) ReadArenaTravel(Span<byte> packet)
    {
        RenvolorArenaTravelRequestRef request = packet;
        return (request.Action, request.Index);
    }
}
