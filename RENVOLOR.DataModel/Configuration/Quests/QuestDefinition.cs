using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration.Quests;

/// <summary>
/// The persisted QuestDefinition.
/// </summary>
public partial class QuestDefinition
{
    /// <summary>Gets or sets the Group.</summary>
    public virtual short Group { get; set; }

    /// <summary>Gets or sets the MaximumCharacterLevel.</summary>
    public virtual int MaximumCharacterLevel { get; set; }

    /// <summary>Gets or sets the MinimumCharacterLevel.</summary>
    public virtual int MinimumCharacterLevel { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public virtual short Number { get; set; }

    /// <summary>Gets or sets the QualifiedCharacter.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CharacterClass? QualifiedCharacter { get; set; }

    /// <summary>Gets or sets the QuestGiver.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MonsterDefinition? QuestGiver { get; set; }

    /// <summary>Gets or sets the RefuseNumber.</summary>
    public virtual short RefuseNumber { get; set; }

    /// <summary>Gets or sets the Repeatable.</summary>
    public virtual bool Repeatable { get; set; }

    /// <summary>Gets or sets the RequiredStartMoney.</summary>
    public virtual int RequiredStartMoney { get; set; }

    /// <summary>Gets or sets the RequiresClientAction.</summary>
    public virtual bool RequiresClientAction { get; set; }

    /// <summary>Gets or sets the StartingNumber.</summary>
    public virtual short StartingNumber { get; set; }

    /// <summary>Gets or sets the RequiredItems.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement> RequiredItems { get; protected set; } = null!;

    /// <summary>Gets or sets the RequiredMonsterKills.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement> RequiredMonsterKills { get; protected set; } = null!;

    /// <summary>Gets or sets the Rewards.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Quests.QuestReward> Rewards { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual QuestDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new QuestDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(QuestDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Group = other.Group;
        this.MaximumCharacterLevel = other.MaximumCharacterLevel;
        this.MinimumCharacterLevel = other.MinimumCharacterLevel;
        this.Name = other.Name;
        this.Number = other.Number;
        this.QualifiedCharacter = other.QualifiedCharacter;
        this.QuestGiver = other.QuestGiver;
        this.RefuseNumber = other.RefuseNumber;
        this.Repeatable = other.Repeatable;
        this.RequiredStartMoney = other.RequiredStartMoney;
        this.RequiresClientAction = other.RequiresClientAction;
        this.StartingNumber = other.StartingNumber;
        if (this.RequiredItems is not null && other.RequiredItems is not null)
        {
            this.RequiredItems.Clear();
            foreach (var item in other.RequiredItems)
            {
                this.RequiredItems.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.RequiredMonsterKills is not null && other.RequiredMonsterKills is not null)
        {
            this.RequiredMonsterKills.Clear();
            foreach (var item in other.RequiredMonsterKills)
            {
                this.RequiredMonsterKills.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.Rewards is not null && other.Rewards is not null)
        {
            this.Rewards.Clear();
            foreach (var item in other.Rewards)
            {
                this.Rewards.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
