namespace RENVOLOR.AttributeSystem;

/// <summary>
/// The base class of attributes.
/// </summary>
public abstract class BaseAttribute : IAttribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BaseAttribute"/> class.
    /// </summary>
    protected BaseAttribute()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseAttribute"/> class.
    /// </summary>
    /// <param name="definition">The definition.</param>
    /// <param name="aggregateType">The aggregate type.</param>
    protected BaseAttribute(AttributeDefinition definition, AggregateType aggregateType)
    {
        this.Definition = definition;
        this.AggregateType = aggregateType;
    }

    /// <inheritdoc/>
    public event EventHandler? ValueChanged;

    /// <inheritdoc/>
    public virtual AttributeDefinition Definition { get; protected set; } = null!;

    /// <inheritdoc/>
    public virtual AggregateType AggregateType { get; protected set; }

    /// <inheritdoc/>
    public abstract float Value { get; set; }

    /// <inheritdoc/>
    public override string ToString() => $"{this.Definition?.Designation}: {this.Value}";

    /// <summary>
    /// Raises the <see cref="ValueChanged"/> event.
    /// </summary>
    protected void RaiseValueChanged() => this.ValueChanged?.Invoke(this, EventArgs.Empty);
}
