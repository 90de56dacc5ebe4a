namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted CastleSiegeUpgradeDefinition.
/// </summary>
public partial class CastleSiegeUpgradeDefinition
{
    /// <summary>Gets or sets the Level.</summary>
    public virtual byte Level { get; set; }

    /// <summary>Gets or sets the RequiredJewelOfGuardianCount.</summary>
    public virtual int RequiredJewelOfGuardianCount { get; set; }

    /// <summary>Gets or sets the RequiredZen.</summary>
    public virtual int RequiredZen { get; set; }

    /// <summary>Gets or sets the Value.</summary>
    public virtual int Value { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CastleSiegeUpgradeDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CastleSiegeUpgradeDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CastleSiegeUpgradeDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Level = other.Level;
        this.RequiredJewelOfGuardianCount = other.RequiredJewelOfGuardianCount;
        this.RequiredZen = other.RequiredZen;
        this.Value = other.Value;
    }
}
