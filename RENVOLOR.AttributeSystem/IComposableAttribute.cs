namespace RENVOLOR.AttributeSystem;

/// <summary>
/// An attribute whose value is composed of the values of its elements.
/// </summary>
public interface IComposableAttribute : IAttribute
{
    /// <summary>
    /// Gets the elements which make up the value.
    /// </summary>
    IEnumerable<IElement> Elements { get; }

    /// <summary>
    /// Adds an element.
    /// </summary>
    /// <param name="element">The element.</param>
    void AddElement(IElement element);

    /// <summary>
    /// Removes an element.
    /// </summary>
    /// <param name="element">The element.</param>
    void RemoveElement(IElement element);
}
