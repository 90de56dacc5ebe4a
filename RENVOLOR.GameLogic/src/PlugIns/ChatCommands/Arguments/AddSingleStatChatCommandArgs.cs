namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class AddSingleStatChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the amount.
    /// </summary>
    public ushort Amount { get; set; }
}
