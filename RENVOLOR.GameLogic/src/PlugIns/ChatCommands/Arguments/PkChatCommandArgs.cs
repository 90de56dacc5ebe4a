namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class PkChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the character name.
    /// </summary>
    [Argument("char")]
    [ValueReference(ChatCommandValueReference.CharacterName)]
    public string CharacterName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the level.
    /// </summary>
    [Argument("pk_lvl")]
    [ValidValues("1", "2", "3")]
    public int Level { get; set; }

    /// <summary>
    /// Gets or sets the count.
    /// </summary>
    [Argument("pk_count")]
    [System.ComponentModel.DataAnnotations.Range(1, 2147483647)]
    public int Count { get; set; }
}
