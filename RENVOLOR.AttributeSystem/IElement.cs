namespace RENVOLOR.AttributeSystem;

/// <summary>
/// An element which contributes a value to an attribute.
/// </summary>
public interface IElement
{
    /// <summary>
    /// Occurs when the value changed.
    /// </summary>
    event EventHandler? ValueChanged;

    /// <summary>
    /// Gets the value.
    /// </summary>
    float Value { get; }

    /// <summary>
    /// Gets how the value is combined with the other elements of an attribute.
    /// </summary>
    AggregateType AggregateType { get; }
}
