namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The duel channel join of 001 (C3 AA 07): the channel is the index of a duel area, and a player who is in no duel
/// watches the running duel of that area (found through the duelists of the game context, as the duel room manager
/// lends its rooms to nobody): the room takes the spectator, who is warped to its spectators' gate; the client gets
/// the map and position it entered. The channel quit (C3 AA 09) takes the spectator out of that room through the duel
/// configuration's exit, and the client gets the map and position again.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddDuelChannelHandler(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        handlers[(DuelChannelJoinRequestRef.Code, DuelChannelJoinRequestRef.SubCode)] = async (player, packet) =>
        {
            if (packet.Length < DuelChannelJoinRequestRef.Length || player.DuelRoom is not null || player.SelectedCharacter is null)
            {
                return;
            }

            var channel = ((DuelChannelJoinRequestRef)packet.Span).ChannelId;
            var room = (await player.GameContext.GetPlayersAsync().ConfigureAwait(false))
                .Select(p => p.DuelRoom).FirstOrDefault(r => r is { State: DuelState.DuelStarted } && r.Area.Index == channel);
            if (room?.GetSpawnGate(player) is { } gate && room.TryAddSpectator(player))
            {
                await player.WarpToAsync(gate).ConfigureAwait(false);
                await SendPositionAsync(player).ConfigureAwait(false);
            }
        };
        handlers[(DuelChannelQuitRequestRef.Code, DuelChannelQuitRequestRef.SubCode)] = async (player, packet) =>
        {
            if (packet.Length < DuelChannelQuitRequestRef.Length)
            {
                return;
            }

            var channel = ((DuelChannelQuitRequestRef)packet.Span).ChannelId;
            var room = (await player.GameContext.GetPlayersAsync().ConfigureAwait(false))
                .Select(p => p.DuelRoom).FirstOrDefault(r => r is not null && r.Area.Index == channel && r.Spectators.Contains(player));
            if (room is not null && await new DuelActions().QuitChannelAsync(player, room).ConfigureAwait(false))
            {
                await SendPositionAsync(player).ConfigureAwait(false);
            }
        };
    }
}
