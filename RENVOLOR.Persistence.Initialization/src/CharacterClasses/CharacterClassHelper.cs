using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.Persistence.Initialization.CharacterClasses;

/// <summary>
/// Creates the attribute values and relationships of character classes in a context.
/// </summary>
public static class CharacterClassHelper
{
    /// <summary>
    /// Creates a base value of an attribute, with the attribute of the game configuration.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="gameConfiguration">The game configuration.</param>
    /// <param name="value">The value.</param>
    /// <param name="attribute">The attribute.</param>
    public static ConstValueAttribute CreateConstValueAttribute(IContext context, GameConfiguration gameConfiguration, float value, AttributeDefinition attribute)
    {
        var result = context.CreateNew<ConstValueAttribute>();
        result.Value = value;
        result.Definition = attribute.GetPersistent(gameConfiguration);
        return result;
    }

    /// <summary>
    /// Creates a relationship which adds the input attribute, combined with the operand by the operator, to the target attribute;
    /// with the attributes of the game configuration.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="gameConfiguration">The game configuration.</param>
    /// <param name="targetAttribute">The target attribute.</param>
    /// <param name="inputOperand">The operand.</param>
    /// <param name="inputAttribute">The input attribute.</param>
    /// <param name="inputOperator">The operator.</param>
    /// <param name="aggregateType">The way the result is added to the target attribute.</param>
    public static AttributeRelationship CreateAttributeRelationship(
        IContext context,
        GameConfiguration gameConfiguration,
        AttributeDefinition targetAttribute,
        float inputOperand,
        AttributeDefinition inputAttribute,
        InputOperator inputOperator = InputOperator.Multiply,
        AggregateType aggregateType = AggregateType.AddRaw)
    {
        var result = context.CreateNew<AttributeRelationship>();
        result.TargetAttribute = targetAttribute.GetPersistent(gameConfiguration);
        result.InputAttribute = inputAttribute.GetPersistent(gameConfiguration);
        result.InputOperand = inputOperand;
        result.InputOperator = inputOperator;
        result.AggregateType = aggregateType;
        return result;
    }
}
