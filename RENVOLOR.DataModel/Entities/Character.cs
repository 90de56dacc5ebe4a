using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted Character.
/// </summary>
public partial class Character
{
    /// <summary>Gets or sets the CharacterClass.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CharacterClass? CharacterClass { get; set; }

    /// <summary>Gets or sets the CharacterSlot.</summary>
    public virtual byte CharacterSlot { get; set; }

    /// <summary>Gets or sets the CharacterStatus.</summary>
    public virtual RENVOLOR.DataModel.Entities.CharacterStatus CharacterStatus { get; set; }

    /// <summary>Gets or sets the CreateDate.</summary>
    public virtual DateTime CreateDate { get; set; }

    /// <summary>Gets or sets the CurrentMap.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameMapDefinition? CurrentMap { get; set; }

    /// <summary>Gets or sets the Experience.</summary>
    public virtual long Experience { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the Inventory.</summary>
    [MemberOfAggregate]
    public virtual RENVOLOR.DataModel.Entities.ItemStorage? Inventory { get; set; }

    /// <summary>Gets or sets the InventoryExtensions.</summary>
    public virtual int InventoryExtensions { get; set; }

    /// <summary>Gets or sets the IsStoreOpened.</summary>
    public virtual bool IsStoreOpened { get; set; }

    /// <summary>Gets or sets the KeyConfiguration.</summary>
    public virtual byte[]? KeyConfiguration { get; set; }

    /// <summary>Gets or sets the LevelUpPoints.</summary>
    public virtual int LevelUpPoints { get; set; }

    /// <summary>Gets or sets the MasterExperience.</summary>
    public virtual long MasterExperience { get; set; }

    /// <summary>Gets or sets the MasterLevelUpPoints.</summary>
    public virtual int MasterLevelUpPoints { get; set; }

    /// <summary>Gets or sets the MuHelperConfiguration.</summary>
    public virtual byte[]? MuHelperConfiguration { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual string Name { get; set; } = string.Empty;

    /// <summary>Gets or sets the PlayerKillCount.</summary>
    public virtual int PlayerKillCount { get; set; }

    /// <summary>Gets or sets the Pose.</summary>
    public virtual RENVOLOR.DataModel.Entities.CharacterPose Pose { get; set; }

    /// <summary>Gets or sets the PositionX.</summary>
    public virtual byte PositionX { get; set; }

    /// <summary>Gets or sets the PositionY.</summary>
    public virtual byte PositionY { get; set; }

    /// <summary>Gets or sets the State.</summary>
    public virtual RENVOLOR.DataModel.Entities.HeroState State { get; set; }

    /// <summary>Gets or sets the StateRemainingSeconds.</summary>
    public virtual int StateRemainingSeconds { get; set; }

    /// <summary>Gets or sets the StoreName.</summary>
    public virtual string? StoreName { get; set; }

    /// <summary>Gets or sets the UsedFruitPoints.</summary>
    public virtual int UsedFruitPoints { get; set; }

    /// <summary>Gets or sets the UsedNegFruitPoints.</summary>
    public virtual int UsedNegFruitPoints { get; set; }

    /// <summary>Gets or sets the Attributes.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.AttributeSystem.StatAttribute> Attributes { get; protected set; } = null!;

    /// <summary>Gets or sets the DropItemGroups.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.DropItemGroup> DropItemGroups { get; protected set; } = null!;

    /// <summary>Gets or sets the LearnedSkills.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Entities.SkillEntry> LearnedSkills { get; protected set; } = null!;

    /// <summary>Gets or sets the Letters.</summary>
    public virtual ICollection<RENVOLOR.Interfaces.LetterHeader> Letters { get; protected set; } = null!;

    /// <summary>Gets or sets the QuestStates.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Entities.CharacterQuestState> QuestStates { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual Character Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new Character();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(Character other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.CharacterClass = other.CharacterClass;
        this.CharacterSlot = other.CharacterSlot;
        this.CharacterStatus = other.CharacterStatus;
        this.CreateDate = other.CreateDate;
        this.CurrentMap = other.CurrentMap;
        this.Experience = other.Experience;
        this.Id = other.Id;
        this.Inventory = other.Inventory;
        this.InventoryExtensions = other.InventoryExtensions;
        this.IsStoreOpened = other.IsStoreOpened;
        this.KeyConfiguration = other.KeyConfiguration;
        this.LevelUpPoints = other.LevelUpPoints;
        this.MasterExperience = other.MasterExperience;
        this.MasterLevelUpPoints = other.MasterLevelUpPoints;
        this.MuHelperConfiguration = other.MuHelperConfiguration;
        this.Name = other.Name;
        this.PlayerKillCount = other.PlayerKillCount;
        this.Pose = other.Pose;
        this.PositionX = other.PositionX;
        this.PositionY = other.PositionY;
        this.State = other.State;
        this.StateRemainingSeconds = other.StateRemainingSeconds;
        this.StoreName = other.StoreName;
        this.UsedFruitPoints = other.UsedFruitPoints;
        this.UsedNegFruitPoints = other.UsedNegFruitPoints;
        if (this.Attributes is not null && other.Attributes is not null)
        {
            this.Attributes.Clear();
            foreach (var item in other.Attributes)
            {
                this.Attributes.Add(item);
            }
        }

        if (this.DropItemGroups is not null && other.DropItemGroups is not null)
        {
            this.DropItemGroups.Clear();
            foreach (var item in other.DropItemGroups)
            {
                this.DropItemGroups.Add(item);
            }
        }

        if (this.LearnedSkills is not null && other.LearnedSkills is not null)
        {
            this.LearnedSkills.Clear();
            foreach (var item in other.LearnedSkills)
            {
                this.LearnedSkills.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.Letters is not null && other.Letters is not null)
        {
            this.Letters.Clear();
            foreach (var item in other.Letters)
            {
                this.Letters.Add(item);
            }
        }

        if (this.QuestStates is not null && other.QuestStates is not null)
        {
            this.QuestStates.Clear();
            foreach (var item in other.QuestStates)
            {
                this.QuestStates.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
