namespace RENVOLOR.AttributeSystem;

/// <summary>
/// An element whose value is the sum of its input elements, combined with an operand by an <see cref="InputOperator"/>.
/// It follows the changes of its inputs and of its operand.
/// </summary>
public class AttributeRelationshipElement : IElement
{
    private readonly IElement[] inputElements;

    private readonly IElement operand;

    /// <summary>
    /// Initializes a new instance of the <see cref="AttributeRelationshipElement"/> class.
    /// </summary>
    /// <param name="inputElements">The input elements.</param>
    /// <param name="operand">The operand.</param>
    /// <param name="inputOperator">The input operator.</param>
    /// <param name="aggregateType">The aggregate type.</param>
    public AttributeRelationshipElement(IElement[] inputElements, IElement operand, InputOperator inputOperator, AggregateType aggregateType = AggregateType.AddRaw)
    {
        this.inputElements = inputElements;
        this.operand = operand;
        this.InputOperator = inputOperator;
        this.AggregateType = aggregateType;
        foreach (var input in inputElements)
        {
            input.ValueChanged += this.OnInputValueChanged;
        }

        operand.ValueChanged += this.OnInputValueChanged;
    }

    /// <inheritdoc/>
    public event EventHandler? ValueChanged;

    /// <summary>
    /// Gets the input operator.
    /// </summary>
    public InputOperator InputOperator { get; }

    /// <inheritdoc/>
    public AggregateType AggregateType { get; }

    /// <inheritdoc/>
    public float Value
    {
        get
        {
            var input = this.inputElements.Sum(e => e.Value);
            var operandValue = this.operand.Value;
            return this.InputOperator switch
            {
                InputOperator.Multiply => input * operandValue,
                InputOperator.Add => input + operandValue,
                InputOperator.Exponentiate => (float)Math.Pow(input, operandValue),
                InputOperator.ExponentiateByAttribute => (float)Math.Pow(operandValue, input),
                InputOperator.Maximum => Math.Max(input, operandValue),
                InputOperator.Minimum => Math.Min(input, operandValue),
                _ => throw new NotSupportedException($"The input operator {this.InputOperator} is not supported."),
            };
        }
    }

    private void OnInputValueChanged(object? sender, EventArgs e) => this.ValueChanged?.Invoke(this, e);
}
