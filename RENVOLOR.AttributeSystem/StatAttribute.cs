namespace RENVOLOR.AttributeSystem;

/// <summary>
/// A persisted attribute with a value of its own, e.g. the strength of a character. It takes
/// part in the <see cref="AttributeSystem"/> as a raw element of the attribute of its definition.
/// </summary>
public class StatAttribute : BaseAttribute
{
    private float value;

    /// <summary>
    /// Initializes a new instance of the <see cref="StatAttribute"/> class.
    /// </summary>
    public StatAttribute()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="StatAttribute"/> class.
    /// </summary>
    /// <param name="definition">The definition.</param>
    /// <param name="baseValue">The base value.</param>
    public StatAttribute(AttributeDefinition definition, float baseValue)
        : base(definition, AggregateType.AddRaw)
    {
        this.value = baseValue;
    }

    /// <inheritdoc/>
    public override float Value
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
}
