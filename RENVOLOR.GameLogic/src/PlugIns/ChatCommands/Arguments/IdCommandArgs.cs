namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class IdCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    [Argument("id", true)]
    [ValueReference(ChatCommandValueReference.ObjectId)]
    public short Id { get; set; }
}
