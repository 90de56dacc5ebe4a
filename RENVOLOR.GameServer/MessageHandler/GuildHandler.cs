namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The guild requests (001 has no packet for them; codes chosen, F2 50 and on): the creation of a guild goes to the
/// <see cref="GuildActions"/>, which answer with server message lines; so do the request to join the guild of a guild
/// master (F2 51) and the master's answer (F2 52), and a guild master's alliance request to another (F2 53) and its
/// answer (F2 54).
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddGuildHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        handlers[(GuildRequestRef.Code, GuildRequestRef.CreateSubCode)] = (player, packet) =>
        {
            if (packet.Length < GuildRequestRef.Length)
            {
                return ValueTask.CompletedTask;
            }

            GuildRequestRef request = packet.Span;
            return new GuildActions().CreateGuildAsync(player, request.Name);
        };
        handlers[(GuildRequestRef.Code, GuildRequestRef.JoinSubCode)] = (player, packet) =>
        {
            if (packet.Length < GuildRequestRef.Length)
            {
                return ValueTask.CompletedTask;
            }

            GuildRequestRef request = packet.Span;
            return new GuildActions().RequestJoinAsync(player, request.Name);
        };
        handlers[(GuildRequestRef.Code, GuildRequestRef.JoinAnswerSubCode)] = (player, packet) =>
        {
            if (packet.Length < GuildRequestRef.Length)
            {
                return ValueTask.CompletedTask;
            }

            GuildRequestRef request = packet.Span;
            return new GuildActions().AnswerJoinAsync(player, request.Name, request.Accepted);
        };
        handlers[(GuildRequestRef.Code, GuildRequestRef.AllianceSubCode)] = (player, packet) =>
        {
            if (packet.Length < GuildRequestRef.Length)
            {
                return ValueTask.CompletedTask;
            }

            GuildRequestRef request = packet.Span;
            return new GuildActions().RequestAllianceAsync(player, request.Name);
        };
        handlers[(GuildRequestRef.Code, GuildRequestRef.AllianceAnswerSubCode)] = (player, packet) =>
        {
            if (packet.Length < GuildRequestRef.Length)
            {
                return ValueTask.CompletedTask;
            }

            GuildRequestRef request = packet.Span;
            return new GuildActions().AnswerAllianceAsync(player, request.Name, request.Accepted);
        };
    }
}
