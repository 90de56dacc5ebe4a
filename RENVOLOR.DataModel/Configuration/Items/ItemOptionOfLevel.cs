namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemOptionOfLevel.
/// </summary>
public partial class ItemOptionOfLevel
{
    /// <summary>Gets or sets the Level.</summary>
    public virtual int Level { get; set; }

    /// <summary>Gets or sets the PowerUpDefinition.</summary>
    public virtual RENVOLOR.DataModel.Attributes.PowerUpDefinition? PowerUpDefinition { get; set; }

    /// <summary>Gets or sets the RequiredItemLevel.</summary>
    public virtual int RequiredItemLevel { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemOptionOfLevel Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemOptionOfLevel();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemOptionOfLevel other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Level = other.Level;
        this.PowerUpDefinition = other.PowerUpDefinition;
        this.RequiredItemLevel = other.RequiredItemLevel;
    }
}
