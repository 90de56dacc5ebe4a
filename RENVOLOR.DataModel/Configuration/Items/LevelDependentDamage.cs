namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted LevelDependentDamage.
/// </summary>
public partial class LevelDependentDamage
{
    /// <summary>Gets or sets the Damage.</summary>
    public virtual int Damage { get; set; }

    /// <summary>Gets or sets the Level.</summary>
    public virtual int Level { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual LevelDependentDamage Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new LevelDependentDamage();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(LevelDependentDamage other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Damage = other.Damage;
        this.Level = other.Level;
    }
}
