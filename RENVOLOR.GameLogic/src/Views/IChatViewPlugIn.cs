namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view which shows chat messages.
/// </summary>
public interface IChatViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows a chat message.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="sender">The name of the sender.</param>
    /// <param name="type">The type of the message.</param>
    ValueTask ChatMessageAsync(string message, string sender, ChatMessageType type);
}
