using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view which shows a message to the player.
/// </summary>
public interface IShowMessagePlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows a message.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="messageType">The type of the message.</param>
    ValueTask ShowMessageAsync(string message, MessageType messageType = MessageType.BlueNormal);
}
