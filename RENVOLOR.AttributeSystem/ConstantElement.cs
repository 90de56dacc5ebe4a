namespace RENVOLOR.AttributeSystem;

/// <summary>
/// An element with a value which never changes.
/// </summary>
public class ConstantElement : IElement
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ConstantElement"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="aggregateType">The aggregate type.</param>
    public ConstantElement(float value, AggregateType aggregateType = AggregateType.AddRaw)
    {
        this.Value = value;
        this.AggregateType = aggregateType;
    }

    /// <inheritdoc/>
    public event EventHandler? ValueChanged
    {
        add { }
        remove { }
    }

    /// <inheritdoc/>
    public float Value { get; }

    /// <inheritdoc/>
    public AggregateType AggregateType { get; }

    /// <inheritdoc/>
    public override string ToString() => $"{this.Value} ({this.AggregateType})";
}
