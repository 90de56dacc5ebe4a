namespace RENVOLOR.AttributeSystem;

/// <summary>
/// An element with a value which can be changed.
/// </summary>
public class SimpleElement : IElement
{
    private float value;

    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleElement"/> class.
    /// </summary>
    public SimpleElement()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleElement"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="aggregateType">The aggregate type.</param>
    public SimpleElement(float value, AggregateType aggregateType = AggregateType.AddRaw)
    {
        this.value = value;
        this.AggregateType = aggregateType;
    }

    /// <inheritdoc/>
    public event EventHandler? ValueChanged;

    /// <inheritdoc/>
    public virtual float Value
    {
        get => this.value;
        set
        {
            if (this.value != value)
            {
                this.value = value;
                this.RaiseValueChanged();
            }
        }
    }

    /// <inheritdoc/>
    public AggregateType AggregateType { get; set; }

    /// <inheritdoc/>
    public override string ToString() => $"{this.Value} ({this.AggregateType})";

    /// <summary>
    /// Raises the <see cref="ValueChanged"/> event.
    /// </summary>
    protected void RaiseValueChanged() => this.ValueChanged?.Invoke(this, EventArgs.Empty);
}
