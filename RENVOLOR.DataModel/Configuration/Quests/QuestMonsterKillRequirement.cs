namespace RENVOLOR.DataModel.Configuration.Quests;

/// <summary>
/// The persisted QuestMonsterKillRequirement.
/// </summary>
public partial class QuestMonsterKillRequirement
{
    /// <summary>Gets or sets the MinimumNumber.</summary>
    public virtual int MinimumNumber { get; set; }

    /// <summary>Gets or sets the Monster.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MonsterDefinition? Monster { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual QuestMonsterKillRequirement Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new QuestMonsterKillRequirement();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(QuestMonsterKillRequirement other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.MinimumNumber = other.MinimumNumber;
        this.Monster = other.Monster;
    }
}
