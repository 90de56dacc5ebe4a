namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Limits a chat command argument to a set of values.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class ValidValuesAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ValidValuesAttribute"/> class.
    /// </summary>
    /// <param name="values">The valid values.</param>
    public ValidValuesAttribute(params string[] values)
    {
        this.Values = values;
    }

    /// <summary>
    /// Gets the valid values.
    /// </summary>
    public string[] Values { get; }
}
