namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The chat line of a player in the world, which goes to the <see cref="ChatMessageAction"/> (a command when it
/// starts with a slash), and the talk to an NPC: the nearest NPC of the named number on the player's map goes to
/// the <see cref="TalkNpcAction"/>. A whisper goes to <see cref="ChatMessageAction.WhisperAsync"/>.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddChatHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        handlers[(ChatMessageRef.Code, ChatMessageRef.SubCode)] = (player, packet) =>
        {
            var message = packet.Length > 4 ? ((ChatMessageRef)packet.Span).Message : string.Empty;
            return player.SelectedCharacter is null || message.Length == 0
                ? ValueTask.CompletedTask
                : new ChatMessageAction().ChatMessageAsync(player, message);
        };
        handlers[(NpcTalkRequestRef.Code, NpcTalkRequestRef.SubCode)] = (player, packet) =>
        {
            if (packet.Length < NpcTalkRequestRef.Length || player.CurrentMap is not { } map)
            {
                return ValueTask.CompletedTask;
            }

            var number = ((NpcTalkRequestRef)packet.Span).NpcNumber;
            var npc = map.Objects.OfType<GameLogic.NPC.NonPlayerCharacter>()
                .Where(n => n.Definition.Number == number)
                .MinBy(n => n.Position.EuclideanDistanceSquaredTo(player.Position));
            return npc is null ? ValueTask.CompletedTask : new TalkNpcAction().TalkToNpcAsync(player, npc);
        };
        handlers[(WhisperMessageRef.Code, WhisperMessageRef.SubCode)] = (player, packet) =>
        {
            if (packet.Length <= 14 || player.SelectedCharacter is null)
            {
                return ValueTask.CompletedTask;
            }

            WhisperMessageRef whisper = packet.Span;
            return whisper.Receiver.Length == 0 || whisper.Message.Length == 0
                ? ValueTask.CompletedTask
                : new ChatMessageAction().WhisperAsync(player, whisper.Receiver, whisper.Message);
        };
    }
}
