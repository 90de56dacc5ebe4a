namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted AccountAttributeGrant.
/// </summary>
public partial class AccountAttributeGrant
{
    /// <summary>
    /// Determines whether the grant is valid at the given time: it has no end or ends later.
    /// </summary>
    /// <param name="utcNow">The time, in UTC.</param>
    /// <returns><c>true</c> when the grant is valid at that time.</returns>
    public bool IsValidAt(DateTime utcNow) => this.ValidUntil is not { } validUntil || validUntil > utcNow;

    /// <summary>Gets or sets the Attribute.</summary>
    public virtual RENVOLOR.AttributeSystem.AttributeDefinition? Attribute { get; set; }

    /// <summary>Gets or sets the ValidUntil.</summary>
    public virtual DateTime? ValidUntil { get; set; }

    /// <summary>Gets or sets the Value.</summary>
    public virtual float Value { get; set; }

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
