namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Marks a property of chat command arguments as an argument with a short name.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class ArgumentAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ArgumentAttribute"/> class.
    /// </summary>
    /// <param name="shortName">The short name which is shown in the usage.</param>
    /// <param name="isRequired">If set to <c>true</c>, the argument must be given.</param>
    public ArgumentAttribute(string shortName, bool isRequired = true)
    {
        this.ShortName = shortName;
        this.IsRequired = isRequired;
    }

    /// <summary>
    /// Gets the short name which is shown in the usage.
    /// </summary>
    public string ShortName { get; }

    /// <summary>
    /// Gets a value indicating whether the argument must be given.
    /// </summary>
    public bool IsRequired { get; }
}
