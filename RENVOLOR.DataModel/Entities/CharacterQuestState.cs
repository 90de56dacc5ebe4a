using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted CharacterQuestState.
/// </summary>
public partial class CharacterQuestState
{
    /// <summary>Gets or sets the ActiveQuest.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Quests.QuestDefinition? ActiveQuest { get; set; }

    /// <summary>Gets or sets the ClientActionPerformed.</summary>
    public virtual bool ClientActionPerformed { get; set; }

    /// <summary>Gets or sets the Group.</summary>
    public virtual short Group { get; set; }

    /// <summary>Gets or sets the LastFinishedQuest.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Quests.QuestDefinition? LastFinishedQuest { get; set; }

    /// <summary>Gets or sets the RequirementStates.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState> RequirementStates { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CharacterQuestState Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CharacterQuestState();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CharacterQuestState other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.ActiveQuest = other.ActiveQuest;
        this.ClientActionPerformed = other.ClientActionPerformed;
        this.Group = other.Group;
        this.LastFinishedQuest = other.LastFinishedQuest;
        if (this.RequirementStates is not null && other.RequirementStates is not null)
        {
            this.RequirementStates.Clear();
            foreach (var item in other.RequirementStates)
            {
                this.RequirementStates.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
