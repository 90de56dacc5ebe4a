/*
 * Holds the two optional /marry arguments: a subcommand or target name, and the text the title
 * subcommand uses.
 */
using RENVOLOR.GameLogic.PlugIns.ChatCommands;

namespace RENVOLOR.GameLogic.PlugIns.Marriage;

public sealed class MarriageChatCommandArgs : ArgumentsBase
{
    [Argument("target", isRequired: false)]
    public string? Target { get; set; }

    [Argument("value", isRequired: false)]
    public string? Value { get; set; }
}
