namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted StatAttributeDefinition.
/// </summary>
public partial class StatAttributeDefinition
{
    /// <summary>Gets or sets the Attribute.</summary>
    public virtual RENVOLOR.AttributeSystem.AttributeDefinition? Attribute { get; set; }

    /// <summary>Gets or sets the BaseValue.</summary>
    public virtual float BaseValue { get; set; }

    /// <summary>Gets or sets the IncreasableByPlayer.</summary>
    public virtual bool IncreasableByPlayer { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual StatAttributeDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new StatAttributeDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(StatAttributeDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Attribute = other.Attribute;
        this.BaseValue = other.BaseValue;
        this.IncreasableByPlayer = other.IncreasableByPlayer;
    }
}
