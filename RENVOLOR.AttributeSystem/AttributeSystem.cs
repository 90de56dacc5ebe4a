namespace RENVOLOR.AttributeSystem;

/// <summary>
/// The attribute system: holds a composed attribute per definition, fed by stat attributes,
/// base values, elements and attribute relationships.
/// </summary>
public class AttributeSystem : IAttributeSystem
{
    private readonly Dictionary<AttributeDefinition, IComposableAttribute> attributes = new();

    private readonly Dictionary<AttributeDefinition, StatAttribute> statAttributes = new();

    private readonly Dictionary<AttributeDefinition, SimpleElement> baseValues = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="AttributeSystem"/> class.
    /// </summary>
    /// <param name="statAttributes">The stat attributes, e.g. of a character; their values are raw elements of their attributes.</param>
    /// <param name="baseAttributes">The constant base values, e.g. of a character class.</param>
    /// <param name="attributeRelationships">The attribute relationships.</param>
    public AttributeSystem(IEnumerable<IAttribute> statAttributes, IEnumerable<IAttribute> baseAttributes, IEnumerable<AttributeRelationship> attributeRelationships)
    {
        foreach (var statAttribute in statAttributes)
        {
            if (statAttribute is StatAttribute stat)
            {
                this.statAttributes[stat.Definition] = stat;
            }

            this.AddElement(statAttribute, statAttribute.Definition);
        }

        foreach (var baseAttribute in baseAttributes)
        {
            this.AddElement(baseAttribute, baseAttribute.Definition);
        }

        foreach (var relationship in attributeRelationships)
        {
            this.AddAttributeRelationship(relationship, this);
        }
    }

    /// <summary>
    /// Gets the attributes of this system.
    /// </summary>
    public IEnumerable<IComposableAttribute> Attributes => this.attributes.Values;

    /// <inheritdoc/>
    public float this[AttributeDefinition attributeDefinition]
    {
        get => this.GetValueOfAttribute(attributeDefinition);
        set
        {
            if (this.statAttributes.TryGetValue(attributeDefinition, out var stat))
            {
                stat.Value = value;
                return;
            }

            if (!this.baseValues.TryGetValue(attributeDefinition, out var baseValue))
            {
                baseValue = new SimpleElement();
                this.baseValues.Add(attributeDefinition, baseValue);
                this.AddElement(baseValue, attributeDefinition);
            }

            baseValue.Value = value;
        }
    }

    /// <inheritdoc/>
    public float GetValueOfAttribute(AttributeDefinition attributeDefinition)
    {
        return this.attributes.TryGetValue(attributeDefinition, out var attribute) ? attribute.Value : 0;
    }

    /// <inheritdoc/>
    public IComposableAttribute GetOrCreateAttribute(AttributeDefinition attributeDefinition)
    {
        if (!this.attributes.TryGetValue(attributeDefinition, out var attribute))
        {
            attribute = new ComposableAttribute(attributeDefinition);
            this.attributes.Add(attributeDefinition, attribute);
        }

        return attribute;
    }

    /// <inheritdoc/>
    public void AddElement(IElement element, AttributeDefinition targetAttribute)
    {
        this.GetOrCreateAttribute(targetAttribute).AddElement(element);
    }

    /// <inheritdoc/>
    public void RemoveElement(IElement element, AttributeDefinition targetAttribute)
    {
        if (this.attributes.TryGetValue(targetAttribute, out var attribute))
        {
            attribute.RemoveElement(element);
        }
    }

    /// <summary>
    /// Adds an attribute relationship: the input attribute of the source system, combined with the
    /// operand, becomes an element of the target attribute of this system.
    /// </summary>
    /// <param name="relationship">The relationship.</param>
    /// <param name="sourceAttributeSystem">The attribute system which holds the input and operand attributes.</param>
    /// <returns>The element which was added to the target attribute.</returns>
    public IElement AddAttributeRelationship(AttributeRelationship relationship, IAttributeSystem sourceAttributeSystem)
    {
        var input = sourceAttributeSystem.GetOrCreateAttribute(relationship.InputAttribute ?? throw new ArgumentException("The relationship has no input attribute.", nameof(relationship)));
        IElement operand = relationship.OperandAttribute is { } operandAttribute
            ? sourceAttributeSystem.GetOrCreateAttribute(operandAttribute)
            : new ConstantElement(relationship.InputOperand);
        var element = new AttributeRelationshipElement([input], operand, relationship.InputOperator, relationship.AggregateType);
        this.AddElement(element, relationship.TargetAttribute ?? throw new ArgumentException("The relationship has no target attribute.", nameof(relationship)));
        return element;
    }
}
