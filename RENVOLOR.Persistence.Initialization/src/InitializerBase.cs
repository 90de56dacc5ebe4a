using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.Persistence.Initialization;

/// <summary>
/// Base class of an initializer which adds a part of the initial data to the game configuration.
/// </summary>
public abstract class InitializerBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="InitializerBase"/> class.
    /// </summary>
    /// <param name="context">The context in which the new objects are created.</param>
    /// <param name="gameConfiguration">The game configuration.</param>
    protected InitializerBase(IContext context, GameConfiguration gameConfiguration)
    {
        this.Context = context;
        this.GameConfiguration = gameConfiguration;
    }

    /// <summary>
    /// Gets the context in which the new objects are created.
    /// </summary>
    protected IContext Context { get; }

    /// <summary>
    /// Gets the game configuration.
    /// </summary>
    protected GameConfiguration GameConfiguration { get; }

    /// <summary>
    /// Adds the data of this initializer to the game configuration.
    /// </summary>
    public abstract void Initialize();

    /// <summary>
    /// Copies the values and power-ups of the magic effect with the given number into the target effect; its number and name stay.
    /// </summary>
    /// <param name="target">The target effect.</param>
    /// <param name="sourceNumber">The number of the effect whose values are copied; it must exist.</param>
    protected void CopyMagicEffectValues(MagicEffectDefinition target, short sourceNumber)
    {
        var source = this.GameConfiguration.MagicEffects.First(effect => effect.Number == sourceNumber);
        target.InformObservers = source.InformObservers;
        target.SubType = source.SubType;
        target.SendDuration = source.SendDuration;
        target.StopByDeath = source.StopByDeath;
        target.DurationDependsOnTargetLevel = source.DurationDependsOnTargetLevel;
        target.MonsterTargetLevelDivisor = source.MonsterTargetLevelDivisor;
        target.PlayerTargetLevelDivisor = source.PlayerTargetLevelDivisor;
        target.Duration = this.CopyValue(source.Duration);
        target.DurationPvp = this.CopyValue(source.DurationPvp);
        target.Chance = this.CopyValue(source.Chance);
        target.ChancePvp = this.CopyValue(source.ChancePvp);
        foreach (var powerUp in source.PowerUpDefinitions)
        {
            target.PowerUpDefinitions.Add(this.CopyPowerUp(powerUp));
        }

        foreach (var powerUp in source.PowerUpDefinitionsPvp)
        {
            target.PowerUpDefinitionsPvp.Add(this.CopyPowerUp(powerUp));
        }
    }

    private PowerUpDefinition CopyPowerUp(PowerUpDefinition source)
    {
        var copy = this.Context.CreateNew<PowerUpDefinition>();
        copy.TargetAttribute = source.TargetAttribute;
        copy.Boost = this.CopyValue(source.Boost);
        return copy;
    }

    private PowerUpDefinitionValue? CopyValue(PowerUpDefinitionValue? source)
    {
        if (source is null)
        {
            return null;
        }

        var copy = this.Context.CreateNew<PowerUpDefinitionValue>();
        copy.AggregateType = source.AggregateType;
        copy.MaximumValue = source.MaximumValue;
        copy.Value = source.Value;
        if (source.ConstantValue is { } constant)
        {
            copy.ConstantValue = new SimpleElement(constant.Value, constant.AggregateType);
        }

        foreach (var related in source.RelatedValues)
        {
            var relationship = this.Context.CreateNew<AttributeRelationship>();
            relationship.InputAttribute = related.InputAttribute;
            relationship.InputOperator = related.InputOperator;
            relationship.InputOperand = related.InputOperand;
            relationship.OperandAttribute = related.OperandAttribute;
            relationship.TargetAttribute = related.TargetAttribute;
            relationship.AggregateType = related.AggregateType;
            copy.RelatedValues.Add(relationship);
        }

        return copy;
    }
}
