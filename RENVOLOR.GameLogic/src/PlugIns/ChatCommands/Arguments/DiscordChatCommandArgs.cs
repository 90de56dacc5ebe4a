namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class DiscordChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the action.
    /// </summary>
    [Argument("action", false)]
    [ValidValues("link", "unlink", "notify")]
    public string? Action { get; set; }

    /// <summary>
    /// Gets or sets the type.
    /// </summary>
    [Argument("type", false)]
    [ValidValues("login", "letter", "friend")]
    public string? Type { get; set; }
}
