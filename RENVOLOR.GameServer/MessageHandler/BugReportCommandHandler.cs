namespace RENVOLOR.GameServer;

using System.Text.Json;
using System.Text.Json.Nodes;
using RENVOLOR.GameLogic.PlugIns.BugReports;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The command of the bug report window, numbered in the order of the plug-in's actions: 0 files the report of the
/// JSON (category, text, info), any other action asks for the state alone; the active BugReportsPlugIn handles it and
/// answers with the player's state and the report's outcome (success, message).
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddBugReportHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorBugReportCommandRef.SubCode] = async (player, packet) =>
        {
            if (packet.Length < RenvolorBugReportCommandRef.GetRequiredSize(0) || BugReportsPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return;
            }

            var (action, json) = Read(packet.Span);
            (string English, string Vietnamese, bool Accepted)? result = null;
            if (action == 0)
            {
                JsonObject? report;
                try
                {
                    report = JsonNode.Parse(json) as JsonObject;
                }
                catch (JsonException)
                {
                    return;
                }

                result = plugIn.Submit(player, (string?)report?["category"] ?? "other", (string?)report?["text"] ?? string.Empty, (string?)report?["info"]);
            }

            var state = JsonSerializer.SerializeToNode(plugIn.StateOf(player))!.AsObject();
            if (result is { } outcome)
            {
                state["success"] = outcome.Accepted;
                state["message"] = player.Culture.TwoLetterISOLanguageName == "vi" ? outcome.Vietnamese : outcome.English;
            }

            await player.Connection.SendRenvolorBugReportStateAsync(state.ToJsonString()).ConfigureAwait(false);

            static (byte Action, string Json) Read(Span<byte> span)
            {
                RenvolorBugReportCommandRef command = span;
                return (command.Action, command.Json);
            }
        };
}
