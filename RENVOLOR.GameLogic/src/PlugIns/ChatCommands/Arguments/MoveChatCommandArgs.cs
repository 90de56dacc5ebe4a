namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class MoveChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the target.
    /// </summary>
    [Argument("target")]
    public string Target { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the map id or name.
    /// </summary>
    [Argument("mapIdOrName", false)]
    [ValueReference(ChatCommandValueReference.Map)]
    public string? MapIdOrName { get; set; }

    /// <summary>
    /// Gets or sets the x.
    /// </summary>
    [Argument("x", false)]
    [ValueReference(ChatCommandValueReference.MapCoordinateX)]
    public byte X { get; set; }

    /// <summary>
    /// Gets or sets the y.
    /// </summary>
    [Argument("y", false)]
    [ValueReference(ChatCommandValueReference.MapCoordinateY)]
    public byte Y { get; set; }
}
