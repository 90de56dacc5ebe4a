namespace RENVOLOR.AttributeSystem;

/// <summary>
/// An attribute whose value is computed from its elements: the raw values are summed up, multiplied
/// by the multipliers, then the final values are added and the bits of the bit set elements are set.
/// The result is capped at <see cref="AttributeDefinition.MaximumValue"/>.
/// </summary>
public class ComposableAttribute : BaseAttribute, IComposableAttribute
{
    private readonly List<IElement> elements = new();

    private float? cachedValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="ComposableAttribute"/> class.
    /// </summary>
    /// <param name="definition">The definition.</param>
    /// <param name="aggregateType">The aggregate type.</param>
    public ComposableAttribute(AttributeDefinition definition, AggregateType aggregateType = AggregateType.AddRaw)
        : base(definition, aggregateType)
    {
    }

    /// <inheritdoc/>
    public IEnumerable<IElement> Elements => this.elements;

    /// <inheritdoc/>
    public override float Value
    {
        get => this.cachedValue ??= this.Compute();
        set => throw new InvalidOperationException($"The value of the composed attribute {this.Definition} can't be set; add an element instead.");
    }

    /// <inheritdoc/>
    public void AddElement(IElement element)
    {
        this.elements.Add(element);
        element.ValueChanged += this.OnElementValueChanged;
        this.OnElementValueChanged(element, EventArgs.Empty);
    }

    /// <inheritdoc/>
    public void RemoveElement(IElement element)
    {
        if (this.elements.Remove(element))
        {
            element.ValueChanged -= this.OnElementValueChanged;
            this.OnElementValueChanged(element, EventArgs.Empty);
        }
    }

    private float Compute()
    {
        float raw = 0;
        float multiplier = 1;
        float final = 0;
        long bits = 0;
        var hasBits = false;
        foreach (var element in this.elements)
        {
            switch (element.AggregateType)
            {
                case AggregateType.AddRaw:
                    raw += element.Value;
                    break;
                case AggregateType.Multiplicate:
                    multiplier *= element.Value;
                    break;
                case AggregateType.AddFinal:
                    final += element.Value;
                    break;
                case AggregateType.BitSet:
                    hasBits = true;
                    bits |= 1L << (int)element.Value;
                    break;
                default:
                    throw new NotSupportedException($"The aggregate type {element.AggregateType} is not supported.");
            }
        }

        var result = (raw * multiplier) + final;
        if (hasBits)
        {
            result = (long)result | bits;
        }

        return this.Definition.MaximumValue is { } maximum ? Math.Min(result, maximum) : result;
    }

    private void OnElementValueChanged(object? sender, EventArgs e)
    {
        this.cachedValue = null;
        this.RaiseValueChanged();
    }
}
