namespace RENVOLOR.AttributeSystem;

/// <summary>
/// Defines how an element is combined with the other elements of an attribute.
/// </summary>
public enum AggregateType
{
    /// <summary>
    /// The value is added to the raw value, before the multipliers apply.
    /// </summary>
    AddRaw,

    /// <summary>
    /// The same as <see cref="AddRaw"/>, under the name some callers use.
    /// </summary>
    AddInitial = AddRaw,

    /// <summary>
    /// The raw value is multiplied by the value.
    /// </summary>
    Multiplicate,

    /// <summary>
    /// The same as <see cref="Multiplicate"/>, under the name some callers use.
    /// </summary>
    Multiplied = Multiplicate,

    /// <summary>
    /// The value is added after the multipliers applied.
    /// </summary>
    AddFinal,

    /// <summary>
    /// The value is the index of a bit which is set in the final value.
    /// </summary>
    BitSet,
}
