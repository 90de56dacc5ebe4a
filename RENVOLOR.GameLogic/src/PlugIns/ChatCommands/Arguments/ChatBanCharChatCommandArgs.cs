namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class ChatBanCharChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the character name.
    /// </summary>
    [Argument("characterName")]
    [ValueReference(ChatCommandValueReference.CharacterName)]
    public string CharacterName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the duration minutes.
    /// </summary>
    [Argument("durationMinutes")]
    [System.ComponentModel.DataAnnotations.Range(1, 2147483647)]
    public int DurationMinutes { get; set; }
}
