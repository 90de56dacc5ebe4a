namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class VaultChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the target.
    /// </summary>
    [Argument("vault", false)]
    public string? Target { get; set; }
}
