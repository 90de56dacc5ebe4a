namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted LevelBonus.
/// </summary>
public partial class LevelBonus
{
    /// <summary>Gets or sets the AdditionalValue.</summary>
    public virtual float AdditionalValue { get; set; }

    /// <summary>Gets or sets the Level.</summary>
    public virtual int Level { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual LevelBonus Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new LevelBonus();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(LevelBonus other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AdditionalValue = other.AdditionalValue;
        this.Level = other.Level;
    }
}
