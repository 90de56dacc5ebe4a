namespace RENVOLOR.DataModel.Configuration.Quests;

/// <summary>
/// The persisted QuestReward.
/// </summary>
public partial class QuestReward
{
    /// <summary>Gets or sets the AttributeReward.</summary>
    public virtual RENVOLOR.AttributeSystem.AttributeDefinition? AttributeReward { get; set; }

    /// <summary>Gets or sets the ItemReward.</summary>
    public virtual RENVOLOR.DataModel.Entities.Item? ItemReward { get; set; }

    /// <summary>Gets or sets the RewardType.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Quests.QuestRewardType RewardType { get; set; }

    /// <summary>Gets or sets the SkillReward.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Skill? SkillReward { get; set; }

    /// <summary>Gets or sets the Value.</summary>
    public virtual int Value { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual QuestReward Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new QuestReward();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(QuestReward other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AttributeReward = other.AttributeReward;
        this.ItemReward = other.ItemReward;
        this.RewardType = other.RewardType;
        this.SkillReward = other.SkillReward;
        this.Value = other.Value;
    }
}
