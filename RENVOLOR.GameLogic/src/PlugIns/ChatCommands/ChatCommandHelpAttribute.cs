using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Describes the usage of a chat command plug-in: its command, its arguments and who may run it.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class ChatCommandHelpAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ChatCommandHelpAttribute"/> class.
    /// </summary>
    /// <param name="command">The command, e.g. "/move".</param>
    /// <param name="argumentsType">The type of the arguments, if the command takes any.</param>
    /// <param name="minimumStatus">The minimum character status which is needed to run the command.</param>
    public ChatCommandHelpAttribute(string command, Type? argumentsType = null, CharacterStatus minimumStatus = CharacterStatus.Normal)
    {
        this.Command = command;
        this.ArgumentsType = argumentsType;
        this.MinimumStatus = minimumStatus;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChatCommandHelpAttribute"/> class for a command without arguments.
    /// </summary>
    /// <param name="command">The command, e.g. "/rank".</param>
    /// <param name="minimumStatus">The minimum character status which is needed to run the command.</param>
    public ChatCommandHelpAttribute(string command, CharacterStatus minimumStatus)
        : this(command, null, minimumStatus)
    {
    }

    /// <summary>
    /// Gets the command.
    /// </summary>
    public string Command { get; }

    /// <summary>
    /// Gets the type of the arguments.
    /// </summary>
    public Type? ArgumentsType { get; }

    /// <summary>
    /// Gets the minimum character status which is needed to run the command.
    /// </summary>
    public CharacterStatus MinimumStatus { get; }

    /// <summary>
    /// Gets the usage text, e.g. "/move &lt;map&gt; [x] [y]".
    /// </summary>
    public string Usage => ChatCommandArguments.GetUsage(this.Command, this.ArgumentsType);
}
