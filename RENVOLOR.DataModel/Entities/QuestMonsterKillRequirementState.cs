namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted QuestMonsterKillRequirementState.
/// </summary>
public partial class QuestMonsterKillRequirementState
{
    /// <summary>Gets or sets the KillCount.</summary>
    public virtual int KillCount { get; set; }

    /// <summary>Gets or sets the Requirement.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement? Requirement { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual QuestMonsterKillRequirementState Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new QuestMonsterKillRequirementState();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(QuestMonsterKillRequirementState other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.KillCount = other.KillCount;
        this.Requirement = other.Requirement;
    }
}
