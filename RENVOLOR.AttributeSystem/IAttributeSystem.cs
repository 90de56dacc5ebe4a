namespace RENVOLOR.AttributeSystem;

/// <summary>
/// A set of attributes whose values are computed from elements and relationships.
/// </summary>
public interface IAttributeSystem
{
    /// <summary>
    /// Gets or sets the value of an attribute. Setting changes the own (stat or base) value of the attribute.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    float this[AttributeDefinition attributeDefinition] { get; set; }

    /// <summary>
    /// Gets the value of an attribute; 0 when the system has no such attribute.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns>The value.</returns>
    float GetValueOfAttribute(AttributeDefinition attributeDefinition);

    /// <summary>
    /// Gets the attribute of the definition, creating it when it doesn't exist yet.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns>The attribute.</returns>
    IComposableAttribute GetOrCreateAttribute(AttributeDefinition attributeDefinition);

    /// <summary>
    /// Adds an element to the attribute of the target definition.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <param name="targetAttribute">The target attribute.</param>
    void AddElement(IElement element, AttributeDefinition targetAttribute);

    /// <summary>
    /// Removes an element from the attribute of the target definition.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <param name="targetAttribute">The target attribute.</param>
    void RemoveElement(IElement element, AttributeDefinition targetAttribute);
}
