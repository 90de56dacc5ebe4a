using System.Collections.Concurrent;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Holds the registered argument properties of each chat command arguments type
/// and parses a chat command into its arguments.
/// </summary>
public static class ChatCommandArguments
{
    private static readonly ConcurrentDictionary<Type, IReadOnlyList<ChatCommandArgumentProperty>> Registrations = new();

    /// <summary>
    /// Registers the argument properties of an arguments type, in the order they are given in a command.
    /// </summary>
    /// <param name="argumentsType">The arguments type.</param>
    /// <param name="properties">The argument properties.</param>
    public static void Register(Type argumentsType, ChatCommandArgumentProperty[] properties)
    {
        Registrations[argumentsType] = properties;
    }

    /// <summary>
    /// Gets the registered argument properties of an arguments type.
    /// </summary>
    /// <param name="argumentsType">The arguments type.</param>
    /// <returns>The argument properties; empty if none are registered.</returns>
    public static IReadOnlyList<ChatCommandArgumentProperty> GetProperties(Type argumentsType)
    {
        return Registrations.TryGetValue(argumentsType, out var properties) ? properties : [];
    }

    /// <summary>
    /// Parses the arguments of a chat command. The first word of the command is the command itself,
    /// the following words are the arguments in the registered order.
    /// </summary>
    /// <typeparam name="T">The arguments type.</typeparam>
    /// <param name="command">The whole command, e.g. "/move Lorencia 130 130".</param>
    /// <returns>The parsed arguments.</returns>
    /// <exception cref="ArgumentException">An argument is missing, left over or not valid.</exception>
    public static T Parse<T>(string command)
        where T : ArgumentsBase, new()
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var properties = GetProperties(typeof(T));
        var arguments = new T();
        var values = words.Skip(1).ToList();
        if (values.Count > properties.Count)
        {
            throw new ArgumentException($"Too many arguments: {values.Count} given, at most {properties.Count} expected.");
        }

        for (var i = 0; i < properties.Count; i++)
        {
            if (i < values.Count)
            {
                properties[i].SetValue(arguments, values[i]);
            }
            else if (properties[i].IsRequired)
            {
                throw new ArgumentException($"The argument <{properties[i].ShortName}> is missing.");
            }
        }

        return arguments;
    }

    /// <summary>
    /// Gets the usage text of a command with the given arguments type, e.g. "/move &lt;map&gt; [x] [y]".
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="argumentsType">The arguments type.</param>
    /// <returns>The usage text.</returns>
    public static string GetUsage(string command, Type? argumentsType)
    {
        if (argumentsType is null)
        {
            return command;
        }

        var parts = GetProperties(argumentsType)
            .Select(p => p.IsRequired ? $"<{p.ShortName}>" : $"[{p.ShortName}]");
        return string.Join(' ', parts.Prepend(command));
    }
}
