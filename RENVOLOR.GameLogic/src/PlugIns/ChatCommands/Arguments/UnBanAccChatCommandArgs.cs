namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class UnBanAccChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the account name.
    /// </summary>
    [Argument("acc")]
    [ValueReference(ChatCommandValueReference.AccountName)]
    public string AccountName { get; set; } = string.Empty;
}
