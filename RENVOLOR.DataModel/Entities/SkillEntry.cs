namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted SkillEntry.
/// </summary>
public partial class SkillEntry
{
    /// <summary>Gets or sets the Attributes.</summary>
    public virtual RENVOLOR.AttributeSystem.IAttributeSystem? Attributes { get; set; }

    /// <summary>Gets or sets the Level.</summary>
    public virtual int Level { get; set; }

    /// <summary>Gets or sets the PowerUpChance.</summary>
    public virtual RENVOLOR.AttributeSystem.IElement? PowerUpChance { get; set; }

    /// <summary>Gets or sets the PowerUpChancePvp.</summary>
    public virtual RENVOLOR.AttributeSystem.IElement? PowerUpChancePvp { get; set; }

    /// <summary>Gets or sets the PowerUpDuration.</summary>
    public virtual RENVOLOR.AttributeSystem.IElement? PowerUpDuration { get; set; }

    /// <summary>Gets or sets the PowerUpDurationPvp.</summary>
    public virtual RENVOLOR.AttributeSystem.IElement? PowerUpDurationPvp { get; set; }

    /// <summary>Gets or sets the PowerUps.</summary>
    public virtual IEnumerable<(RENVOLOR.AttributeSystem.AttributeDefinition, RENVOLOR.AttributeSystem.IElement)>? PowerUps { get; set; }

    /// <summary>Gets or sets the PowerUpsPvp.</summary>
    public virtual IEnumerable<(RENVOLOR.AttributeSystem.AttributeDefinition, RENVOLOR.AttributeSystem.IElement)>? PowerUpsPvp { get; set; }

    /// <summary>Gets or sets the Skill.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Skill? Skill { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual SkillEntry Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new SkillEntry();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(SkillEntry other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Attributes = other.Attributes;
        this.Level = other.Level;
        this.PowerUpChance = other.PowerUpChance;
        this.PowerUpChancePvp = other.PowerUpChancePvp;
        this.PowerUpDuration = other.PowerUpDuration;
        this.PowerUpDurationPvp = other.PowerUpDurationPvp;
        this.Skill = other.Skill;
    }
}
