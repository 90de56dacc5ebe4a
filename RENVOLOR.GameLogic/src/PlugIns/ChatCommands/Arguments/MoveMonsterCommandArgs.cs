namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class MoveMonsterCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    [Argument("id", true)]
    [ValueReference(ChatCommandValueReference.ObjectId)]
    public short Id { get; set; }

    /// <summary>
    /// Gets or sets the x.
    /// </summary>
    [Argument("x", true)]
    [ValueReference(ChatCommandValueReference.MapCoordinateX)]
    public byte X { get; set; }

    /// <summary>
    /// Gets or sets the y.
    /// </summary>
    [Argument("y", true)]
    [ValueReference(ChatCommandValueReference.MapCoordinateY)]
    public byte Y { get; set; }
}
