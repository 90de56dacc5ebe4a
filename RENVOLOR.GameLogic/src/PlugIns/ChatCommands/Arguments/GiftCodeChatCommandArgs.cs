namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class GiftCodeChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the code.
    /// </summary>
    [Argument("code", false)]
    public string? Code { get; set; }
}
