namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted SkillComboStep.
/// </summary>
public partial class SkillComboStep
{
    /// <summary>Gets or sets the IsFinalStep.</summary>
    public virtual bool IsFinalStep { get; set; }

    /// <summary>Gets or sets the Order.</summary>
    public virtual int Order { get; set; }

    /// <summary>Gets or sets the Skill.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Skill? Skill { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual SkillComboStep Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new SkillComboStep();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(SkillComboStep other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.IsFinalStep = other.IsFinalStep;
        this.Order = other.Order;
        this.Skill = other.Skill;
    }
}
