namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted AccountAttributeGrant.
/// </summary>
public partial class AccountAttributeGrant
{
    /// <summary>Gets or sets the Attribute.</summary>
    public virtual RENVOLOR.AttributeSystem.AttributeDefinition? Attribute { get; set; }

    /// <summary>Gets or sets the ValidUntil.</summary>
    public DateTime? ValidUntil { get; set; }

    /// <summary>Gets or sets the Value.</summary>
    public float Value { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual AccountAttributeGrant Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new AccountAttributeGrant();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(AccountAttributeGrant other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Attribute = other.Attribute;
        this.ValidUntil = other.ValidUntil;
        this.Value = other.Value;
    }
}
