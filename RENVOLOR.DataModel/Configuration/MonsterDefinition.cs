using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted MonsterDefinition.
/// </summary>
public partial class MonsterDefinition
{
    /// <summary>Gets or sets the AttackDelay.</summary>
    public virtual TimeSpan AttackDelay { get; set; }

    /// <summary>Gets or sets the AttackRange.</summary>
    public virtual byte AttackRange { get; set; }

    /// <summary>Gets or sets the AttackSkill.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Skill? AttackSkill { get; set; }

    /// <summary>Gets or sets the Attribute.</summary>
    public virtual byte Attribute { get; set; }

    /// <summary>Gets or sets the Designation.</summary>
    public virtual LocalizedString Designation { get; set; }

    /// <summary>Gets or sets the IntelligenceTypeName.</summary>
    public virtual string? IntelligenceTypeName { get; set; }

    /// <summary>Gets or sets the IntroducedIn.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameVersion IntroducedIn { get; set; }

    /// <summary>Gets or sets the IsActive.</summary>
    public virtual bool IsActive { get; set; }

    /// <summary>Gets or sets the MerchantStore.</summary>
    public virtual RENVOLOR.DataModel.Entities.ItemStorage? MerchantStore { get; set; }

    /// <summary>Gets or sets the MoveDelay.</summary>
    public virtual TimeSpan MoveDelay { get; set; }

    /// <summary>Gets or sets the MoveRange.</summary>
    public virtual byte MoveRange { get; set; }

    /// <summary>Gets or sets the NpcWindow.</summary>
    public virtual RENVOLOR.DataModel.Configuration.NpcWindow NpcWindow { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public virtual short Number { get; set; }

    /// <summary>Gets or sets the NumberOfMaximumItemDrops.</summary>
    public virtual int NumberOfMaximumItemDrops { get; set; }

    /// <summary>Gets or sets the ObjectKind.</summary>
    public virtual RENVOLOR.DataModel.Configuration.NpcObjectKind ObjectKind { get; set; }

    /// <summary>Gets or sets the RespawnDelay.</summary>
    public virtual TimeSpan RespawnDelay { get; set; }

    /// <summary>Gets or sets the ViewRange.</summary>
    public virtual short ViewRange { get; set; }

    /// <summary>Gets or sets the Attributes.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.MonsterAttribute> Attributes { get; protected set; } = null!;

    /// <summary>Gets or sets the Buffs.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Buff> Buffs { get; protected set; } = null!;

    /// <summary>Gets or sets the DropItemGroups.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.DropItemGroup> DropItemGroups { get; protected set; } = null!;

    /// <summary>Gets or sets the ItemCraftings.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting> ItemCraftings { get; protected set; } = null!;

    /// <summary>Gets or sets the Quests.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Quests.QuestDefinition> Quests { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual MonsterDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MonsterDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(MonsterDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AttackDelay = other.AttackDelay;
        this.AttackRange = other.AttackRange;
        this.AttackSkill = other.AttackSkill;
        this.Attribute = other.Attribute;
        this.Designation = other.Designation;
        this.IntelligenceTypeName = other.IntelligenceTypeName;
        this.IntroducedIn = other.IntroducedIn;
        this.IsActive = other.IsActive;
        this.MerchantStore = other.MerchantStore;
        this.MoveDelay = other.MoveDelay;
        this.MoveRange = other.MoveRange;
        this.NpcWindow = other.NpcWindow;
        this.Number = other.Number;
        this.NumberOfMaximumItemDrops = other.NumberOfMaximumItemDrops;
        this.ObjectKind = other.ObjectKind;
        this.RespawnDelay = other.RespawnDelay;
        this.ViewRange = other.ViewRange;
        if (this.Attributes is not null && other.Attributes is not null)
        {
            this.Attributes.Clear();
            foreach (var item in other.Attributes)
            {
                this.Attributes.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.Buffs is not null && other.Buffs is not null)
        {
            this.Buffs.Clear();
            foreach (var item in other.Buffs)
            {
                this.Buffs.Add(item.Clone(gameConfiguration));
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

        if (this.ItemCraftings is not null && other.ItemCraftings is not null)
        {
            this.ItemCraftings.Clear();
            foreach (var item in other.ItemCraftings)
            {
                this.ItemCraftings.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.Quests is not null && other.Quests is not null)
        {
            this.Quests.Clear();
            foreach (var item in other.Quests)
            {
                this.Quests.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
