namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class GuildDisconnectChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the guild name.
    /// </summary>
    [Argument("guild")]
    [ValueReference(ChatCommandValueReference.GuildName)]
    public string GuildName { get; set; } = string.Empty;
}
