/*
 * Writes chat lines to the shared chat log, and is reached two ways: as a chat-message-sent
 * plug-in for normal chat, and through the static Record method for whisper-style messages. Both
 * paths go through Add. Add skips senders with no selected character and fills in the server id,
 * map name, character name and account id before appending.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace RENVOLOR.GameLogic.PlugIns.Chat;

[PlugIn]
[Display(Name = nameof(PlugInResources.ChatLogPlugIn_Name), Description = nameof(PlugInResources.ChatLogPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("5E91B2D4-7C38-4A06-8F1E-B43D6A2C9E70")]
public class ChatLogPlugIn : IChatMessageSentPlugIn
{
    /// <summary>
    /// Static entry point for whisper-style messages, which do not go through SendChatMessageAsync / ChatMessageSentEvent
    /// </summary>
    public static void Record(Player sender, ChatMessageType kind, string? receiverName, string message)
    {
        // Logs only while an active plug-in of this exact type is registered, so disabling the
        // plug-in also silences the static path.
        if (sender.GameContext.PlugInManager.GetActivePlugInsOf<IChatMessageSentPlugIn>().OfType<ChatLogPlugIn>().Any())
            Add(sender, kind, receiverName, message);
    }

    public ValueTask ChatMessageSentAsync(Player sender, string message, ChatMessageType messageType, Player? receiver)
    {
        // Command lines are never logged.
        if (messageType is ChatMessageType.Command)
            return ValueTask.CompletedTask;
            
        Add(sender, messageType, receiver?.SelectedCharacter?.Name, message);
        return ValueTask.CompletedTask;
    }

    private static void Add(Player sender, ChatMessageType kind, string? receiverName, string message)
    {
        Character? character = sender.SelectedCharacter;
        if (character is null)
            return;

        // Falls back to server id 0 when the context is not a game server context, and to an empty
        // map name when the sender has no current map.
        int serverId = (sender.GameContext as IGameServerContext)?.Id ?? 0;
        string mapName = sender.CurrentMap?.Definition.Name.ToString() ?? string.Empty;

        ChatLog.Shared.Add(
            DateTime.UtcNow,
            serverId,
            mapName,
            character.Name,
            sender.Account?.GetId() ?? Guid.Empty,
            kind,
            receiverName,
            message);
    }
}
