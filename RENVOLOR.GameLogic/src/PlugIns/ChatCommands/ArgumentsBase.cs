namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// The base class of the arguments of a chat command.
/// </summary>
public abstract class ArgumentsBase
{
}
