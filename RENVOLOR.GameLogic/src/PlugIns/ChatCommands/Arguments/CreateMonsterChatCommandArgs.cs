namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class CreateMonsterChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the monster number.
    /// </summary>
    [Argument("number")]
    [ValueReference(ChatCommandValueReference.MonsterNumber)]
    public short MonsterNumber { get; set; }

    /// <summary>
    /// Gets or sets the is intelligent.
    /// </summary>
    [Argument("intelligence", false)]
    public bool IsIntelligent { get; set; }
}
