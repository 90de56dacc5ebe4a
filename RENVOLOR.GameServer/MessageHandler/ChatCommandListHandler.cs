/*
 * Sends one packet per chat command the player may run. Each packet carries its index and the
 * total count, so the client can place the entry and tell when the list is complete.
 */
namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The request of the chat command list: one packet for each active chat command which the player may run, with
/// its usage as description.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddChatCommandListHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[ChatCommandListRequestRef.SubCode] = async (player, packet) =>
        {
            // ToList takes a snapshot, so Count stays the same in every packet across the awaits.
            var commands = player.GetAvailableChatCommands().ToList();
            for (var i = 0; i < commands.Count; i++)
            {
                // These locals are copied per iteration because the send callback captures them
                // and runs later.
                var (index, command) = (i, commands[i]);
                await player.Connection.SendAsync(() =>
                {
                    var length = AvailableChatCommandRef.GetRequiredSize(0);
                    var span = player.Connection.Output.GetSpan(length)[..length];
                    // The span is cut to exactly the required length and cleared, so bytes the
                    // writer skips are zero. The callback returns that length as the number of
                    // bytes written.
                    span.Clear();
                    _ = new AvailableChatCommandRef(span)
                    {
                        Index = (byte)index,
                        Count = (byte)commands.Count,
                        MinimumCharacterStatus = (Network.Packets.CharacterStatus)command.MinimumStatus,
                        Command = command.Command,
                        Name = command.Command,
                        Description = command.Usage,
                    };
                    return length;
                }).ConfigureAwait(false);
            }
        };
}
