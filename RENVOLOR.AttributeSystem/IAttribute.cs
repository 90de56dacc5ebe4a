namespace RENVOLOR.AttributeSystem;

/// <summary>
/// An attribute: an element with a definition.
/// </summary>
public interface IAttribute : IElement
{
    /// <summary>
    /// Gets the definition of the attribute.
    /// </summary>
    AttributeDefinition Definition { get; }
}
