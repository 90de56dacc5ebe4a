namespace RENVOLOR.AttributeSystem;

/// <summary>
/// A configured, constant value of an attribute, e.g. a base value of a character class.
/// </summary>
public class ConstValueAttribute : IAttribute, IAssignable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ConstValueAttribute"/> class.
    /// </summary>
    public ConstValueAttribute()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConstValueAttribute"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="definition">The definition.</param>
    /// <param name="aggregateType">The aggregate type.</param>
    public ConstValueAttribute(float value, AttributeDefinition definition, AggregateType aggregateType = AggregateType.AddRaw)
    {
        this.Value = value;
        this.Definition = definition;
        this.AggregateType = aggregateType;
    }

    /// <inheritdoc/>
    public event EventHandler? ValueChanged
    {
        add { }
        remove { }
    }

    /// <inheritdoc/>
    public AttributeDefinition Definition { get; set; } = null!;

    /// <inheritdoc/>
    public float Value { get; set; }

    /// <inheritdoc/>
    public AggregateType AggregateType { get; set; }

    /// <inheritdoc />
    public void AssignValuesOf(object other, object? gameConfiguration)
    {
        var source = (ConstValueAttribute)other;
        this.Value = source.Value;
        this.Definition = source.Definition;
        this.AggregateType = source.AggregateType;
    }

    /// <inheritdoc/>
    public override string ToString() => $"{this.Definition?.Designation}: {this.Value}";
}
