namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.MonsterDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(MonsterDefinition), Schema = "config")]
internal partial class MonsterDefinition : RENVOLOR.DataModel.Configuration.MonsterDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="AttackSkill"/>.</summary>
    public Guid? AttackSkillId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="AttackSkill"/>.</summary>
    [ForeignKey(nameof(AttackSkillId))]
    public Skill? RawAttackSkill
    {
        get => base.AttackSkill as Skill;
        set => base.AttackSkill = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Skill? AttackSkill
    {
        get => base.AttackSkill;
        set
        {
            base.AttackSkill = value;
            this.AttackSkillId = this.RawAttackSkill?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="Attributes"/>.</summary>
    public ICollection<MonsterAttribute> RawAttributes { get; } = new List<MonsterAttribute>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.MonsterAttribute> Attributes => base.Attributes ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.MonsterAttribute, MonsterAttribute>(this.RawAttributes);

    /// <summary>Gets the mapped collection behind <see cref="Buffs"/>.</summary>
    public ICollection<Buff> RawBuffs { get; } = new List<Buff>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Buff> Buffs => base.Buffs ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Buff, Buff>(this.RawBuffs);

    /// <summary>Gets the join entries which hold <see cref="DropItemGroups"/>.</summary>
    public ICollection<MonsterDefinitionDropItemGroup> JoinedDropItemGroups { get; } = new List<MonsterDefinitionDropItemGroup>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.DropItemGroup> DropItemGroups => base.DropItemGroups ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.DropItemGroup, MonsterDefinitionDropItemGroup>(this.JoinedDropItemGroups, joinEntity => joinEntity.DropItemGroup, entity => new MonsterDefinitionDropItemGroup { MonsterDefinition = this, MonsterDefinitionId = this.Id, DropItemGroup = (DropItemGroup)entity, DropItemGroupId = ((DropItemGroup)entity).Id });

    /// <summary>Gets the mapped collection behind <see cref="ItemCraftings"/>.</summary>
    public ICollection<ItemCrafting> RawItemCraftings { get; } = new List<ItemCrafting>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting> ItemCraftings => base.ItemCraftings ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting, ItemCrafting>(this.RawItemCraftings);

    /// <summary>Gets or sets the key of <see cref="MerchantStore"/>.</summary>
    public Guid? MerchantStoreId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="MerchantStore"/>.</summary>
    [ForeignKey(nameof(MerchantStoreId))]
    public ItemStorage? RawMerchantStore
    {
        get => base.MerchantStore as ItemStorage;
        set => base.MerchantStore = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Entities.ItemStorage? MerchantStore
    {
        get => base.MerchantStore;
        set
        {
            base.MerchantStore = value;
            this.MerchantStoreId = this.RawMerchantStore?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="Quests"/>.</summary>
    public ICollection<QuestDefinition> RawQuests { get; } = new List<QuestDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Quests.QuestDefinition> Quests => base.Quests ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Quests.QuestDefinition, QuestDefinition>(this.RawQuests);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
