namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Tells which player value a chat command argument stands for.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class ValueReferenceAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ValueReferenceAttribute"/> class.
    /// </summary>
    /// <param name="reference">The referenced value.</param>
    public ValueReferenceAttribute(ChatCommandValueReference reference)
    {
        this.Reference = reference;
    }

    /// <summary>
    /// Gets the referenced value.
    /// </summary>
    public ChatCommandValueReference Reference { get; }

    /// <summary>
    /// Gets or sets the name of the argument property whose value belongs together with this one,
    /// e.g. the item group of an item number.
    /// </summary>
    public string? GroupWith { get; set; }
}
