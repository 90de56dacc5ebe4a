namespace RENVOLOR.DataModel.Attributes;

/// <summary>
/// The persisted PowerUpDefinition.
/// </summary>
public partial class PowerUpDefinition
{
    /// <summary>Gets or sets the Boost.</summary>
    public virtual RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? Boost { get; set; }

    /// <summary>Gets or sets the TargetAttribute.</summary>
    public virtual RENVOLOR.AttributeSystem.AttributeDefinition? TargetAttribute { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual PowerUpDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new PowerUpDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(PowerUpDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Boost = other.Boost;
        this.TargetAttribute = other.TargetAttribute;
    }
}
