namespace RENVOLOR.AttributeSystem;

/// <summary>
/// Defines how the value of an input attribute is combined with the operand of an <see cref="AttributeRelationship"/>.
/// </summary>
public enum InputOperator
{
    /// <summary>
    /// The input value is multiplied by the operand.
    /// </summary>
    Multiply,

    /// <summary>
    /// The same as <see cref="Multiply"/>, under the name some callers use.
    /// </summary>
    Multiplication = Multiply,

    /// <summary>
    /// The operand is added to the input value.
    /// </summary>
    Add,

    /// <summary>
    /// The input value is raised to the power of the operand.
    /// </summary>
    Exponentiate,

    /// <summary>
    /// The operand is raised to the power of the input value.
    /// </summary>
    ExponentiateByAttribute,

    /// <summary>
    /// The operand is the minimum of the result: the greater of both is taken.
    /// </summary>
    Maximum,

    /// <summary>
    /// The operand is the maximum of the result: the lower of both is taken.
    /// </summary>
    Minimum,
}
