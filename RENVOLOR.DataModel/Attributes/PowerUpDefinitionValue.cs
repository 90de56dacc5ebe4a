using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Attributes;

/// <summary>
/// The persisted PowerUpDefinitionValue.
/// </summary>
public partial class PowerUpDefinitionValue
{
    /// <summary>Gets or sets the AggregateType.</summary>
    public virtual RENVOLOR.AttributeSystem.AggregateType AggregateType { get; set; }

    /// <summary>Gets or sets the ConstantValue.</summary>
    public virtual RENVOLOR.AttributeSystem.SimpleElement? ConstantValue { get; set; } = new();

    /// <summary>Gets or sets the MaximumValue.</summary>
    public virtual float? MaximumValue { get; set; }

    /// <summary>Gets or sets the Value.</summary>
    public virtual float Value { get; set; }

    /// <summary>Gets or sets the RelatedValues.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.AttributeSystem.AttributeRelationship> RelatedValues { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual PowerUpDefinitionValue Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new PowerUpDefinitionValue();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(PowerUpDefinitionValue other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AggregateType = other.AggregateType;
        this.ConstantValue = other.ConstantValue;
        this.MaximumValue = other.MaximumValue;
        this.Value = other.Value;
        if (this.RelatedValues is not null && other.RelatedValues is not null)
        {
            this.RelatedValues.Clear();
            foreach (var item in other.RelatedValues)
            {
                this.RelatedValues.Add(item);
            }
        }
    }
}
