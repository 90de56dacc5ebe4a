namespace RENVOLOR.AttributeSystem;

/// <summary>
/// Defines that the value of an input attribute, combined with an operand, contributes to a
/// target attribute, e.g. "each point of strength adds 0.25 to the maximum damage".
/// </summary>
public class AttributeRelationship
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AttributeRelationship"/> class.
    /// </summary>
    public AttributeRelationship()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AttributeRelationship"/> class.
    /// </summary>
    /// <param name="targetAttribute">The target attribute.</param>
    /// <param name="inputOperand">The input operand.</param>
    /// <param name="inputAttribute">The input attribute.</param>
    /// <param name="inputOperator">The input operator.</param>
    /// <param name="operandAttribute">The attribute whose value is the operand, if any.</param>
    /// <param name="aggregateType">The aggregate type.</param>
    public AttributeRelationship(AttributeDefinition targetAttribute, float inputOperand, AttributeDefinition inputAttribute, InputOperator inputOperator = InputOperator.Multiply, AttributeDefinition? operandAttribute = null, AggregateType aggregateType = AggregateType.AddRaw)
    {
        this.TargetAttribute = targetAttribute;
        this.InputOperand = inputOperand;
        this.InputAttribute = inputAttribute;
        this.InputOperator = inputOperator;
        this.OperandAttribute = operandAttribute;
        this.AggregateType = aggregateType;
    }

    /// <summary>
    /// Gets or sets the attribute which receives the value.
    /// </summary>
    public virtual AttributeDefinition? TargetAttribute { get; set; }

    /// <summary>
    /// Gets or sets the attribute whose value is the input.
    /// </summary>
    public virtual AttributeDefinition? InputAttribute { get; set; }

    /// <summary>
    /// Gets or sets the operator which combines the input value with the operand.
    /// </summary>
    public InputOperator InputOperator { get; set; }

    /// <summary>
    /// Gets or sets the constant operand; used when no <see cref="OperandAttribute"/> is set.
    /// </summary>
    public float InputOperand { get; set; }

    /// <summary>
    /// Gets or sets the attribute whose value is the operand instead of <see cref="InputOperand"/>.
    /// </summary>
    public virtual AttributeDefinition? OperandAttribute { get; set; }

    /// <summary>
    /// Gets or sets how the result is combined with the other elements of the target attribute.
    /// </summary>
    public AggregateType AggregateType { get; set; }

    /// <inheritdoc/>
    public override string ToString() => $"{this.TargetAttribute} += {this.InputAttribute} {this.InputOperator} {(this.OperandAttribute?.ToString() ?? this.InputOperand.ToString())} ({this.AggregateType})";
}
