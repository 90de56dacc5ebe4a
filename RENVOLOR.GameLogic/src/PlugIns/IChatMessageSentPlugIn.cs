using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Views;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when a player sent a chat message.
/// </summary>
[PlugInPoint("Chat message sent", "Plug-ins which are called when a player sent a chat message.")]
[Guid("A4F1C2D3-5B6E-4F70-8192-A3B4C5D6E7F8")]
public interface IChatMessageSentPlugIn
{
    /// <summary>
    /// Is called when a player sent a chat message.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="message">The message.</param>
    /// <param name="messageType">The type of the message.</param>
    /// <param name="receiver">The receiver of a whisper message; otherwise <c>null</c>.</param>
    ValueTask ChatMessageSentAsync(Player sender, string message, ChatMessageType messageType, Player? receiver);
}
