namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Timetable;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The command of the timetable window: the player gets the state of the active TimetablePlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddTimetableHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorTimetableCommandRef.SubCode] = (player, packet) => packet.Length >= RenvolorTimetableCommandRef.Length
            && ((RenvolorTimetableCommandRef)packet.Span).Action == RenvolorTimetableCommand.RenvolorTimetableActionType.Request
            && TimetablePlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendStateAsync(player, true) : ValueTask.CompletedTask;
}
