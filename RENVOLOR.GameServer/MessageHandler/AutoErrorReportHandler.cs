namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.BugReports;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The automatic error report of the client: the active BugReportsPlugIn counts it against its group.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddAutoErrorReportHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorAutoErrorReportRef.SubCode] = (player, packet) =>
        {
            if (BugReportsPlugIn.Get(player.GameContext) is { } plugIn && AutoErrorPayload.TryReadPacket(packet, out var fingerprint, out var sample))
            {
                plugIn.SubmitAutomatic(player, fingerprint, sample);
            }

            return ValueTask.CompletedTask;
        };
}
