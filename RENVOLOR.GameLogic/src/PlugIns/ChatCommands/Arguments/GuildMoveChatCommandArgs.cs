namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class GuildMoveChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the guild name.
    /// </summary>
    [Argument("guild")]
    [ValueReference(ChatCommandValueReference.GuildName)]
    public string GuildName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the map id or name.
    /// </summary>
    [Argument("mapIdOrName")]
    [ValueReference(ChatCommandValueReference.Map)]
    public string MapIdOrName { get; set; } = string.Empty;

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
