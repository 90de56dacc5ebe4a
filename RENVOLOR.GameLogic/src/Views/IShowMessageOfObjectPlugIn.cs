namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view which shows a message above an object, e.g. an NPC.
/// </summary>
public interface IShowMessageOfObjectPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the message of an object.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="sender">The object which says the message.</param>
    ValueTask ShowMessageOfObjectAsync(string message, ILocateable sender);
}
