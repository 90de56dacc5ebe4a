namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class SkinChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the skin number.
    /// </summary>
    [Argument("skin", true)]
    [ValueReference(ChatCommandValueReference.MonsterNumber)]
    public short SkinNumber { get; set; }
}
