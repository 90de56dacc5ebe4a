namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted AttributeRequirement.
/// </summary>
public partial class AttributeRequirement
{
    /// <summary>Gets or sets the Attribute.</summary>
    public virtual RENVOLOR.AttributeSystem.AttributeDefinition? Attribute { get; set; }

    /// <summary>Gets or sets the MinimumItemLevel.</summary>
    public virtual byte? MinimumItemLevel { get; set; }

    /// <summary>Gets or sets the MinimumValue.</summary>
    public virtual int MinimumValue { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual AttributeRequirement Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new AttributeRequirement();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(AttributeRequirement other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Attribute = other.Attribute;
        this.MinimumItemLevel = other.MinimumItemLevel;
        this.MinimumValue = other.MinimumValue;
    }
}
