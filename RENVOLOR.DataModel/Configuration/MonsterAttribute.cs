namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted MonsterAttribute.
/// </summary>
public partial class MonsterAttribute
{
    /// <summary>Gets or sets the AttributeDefinition.</summary>
    public virtual RENVOLOR.AttributeSystem.AttributeDefinition? AttributeDefinition { get; set; }

    /// <summary>Gets or sets the Value.</summary>
    public virtual float Value { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual MonsterAttribute Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MonsterAttribute();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(MonsterAttribute other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AttributeDefinition = other.AttributeDefinition;
        this.Value = other.Value;
    }
}
