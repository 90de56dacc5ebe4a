namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The duel requests of 001: a duel request to a player of the same map takes a free duel room for both when both have
/// the duel configuration's minimum level, and the requested player's response goes to the <see cref="DuelActions"/>; a
/// duelist's stop (C3 AA 03) ends the duel, and the clients of the duelists who went out through the exit get the
/// map and position they entered.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddDuelHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        handlers[(DuelStartRequestRef.Code, DuelStartRequestRef.SubCode)] = async (player, packet) =>
        {
            if (packet.Length < DuelStartRequestRef.Length || player.DuelRoom is not null || player.SelectedCharacter is null)
            {
                return;
            }

            DuelStartRequestRef request = packet.Span;
            if (FindPartner(player, request.PlayerId, request.PlayerName) is { DuelRoom: null } requested
                && Math.Min(player.Level, requested.Level) >= (player.GameContext.Configuration.DuelConfiguration?.MinimumCharacterLevel ?? 0)
                && await player.GameContext.DuelRoomManager.GetFreeDuelRoomAsync(player, requested).ConfigureAwait(false) is { } room)
            {
                player.DuelRoom = room;
                requested.DuelRoom = room;
            }
        };
        handlers[(DuelStartResponseRef.Code, DuelStartResponseRef.SubCode)] = (player, packet) =>
        {
            if (packet.Length < DuelStartResponseRef.Length)
            {
                return ValueTask.CompletedTask;
            }

            DuelStartResponseRef response = packet.Span;
            var accepted = response.Response;
            return FindPartner(player, response.PlayerId, response.PlayerName) is { } requester
                ? new DuelActions().HandleDuelResponseAsync(player, requester, accepted)
                : ValueTask.CompletedTask;
        };
        handlers[(DuelStopRequestRef.Code, DuelStopRequestRef.SubCode)] = async (player, _) =>
        {
            foreach (var duelist in (await new DuelActions().StopDuelAsync(player).ConfigureAwait(false)).OfType<RemotePlayer>())
            {
                await SendPositionAsync(duelist).ConfigureAwait(false);
            }
        };
    }

    private static Player? FindPartner(Player player, ushort id, string name)
        => player.CurrentMap?.Objects.OfType<Player>().FirstOrDefault(p => p != player && (p.Id == id || p.Name == name));
}
