namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class CharInfoChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the character name.
    /// </summary>
    [Argument("char")]
    [ValueReference(ChatCommandValueReference.CharacterName)]
    public string CharacterName { get; set; } = string.Empty;
}
