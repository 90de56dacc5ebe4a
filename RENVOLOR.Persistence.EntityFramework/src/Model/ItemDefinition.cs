namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemDefinition), Schema = "config")]
internal partial class ItemDefinition : RENVOLOR.DataModel.Configuration.Items.ItemDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="BasePowerUpAttributes"/>.</summary>
    public ICollection<ItemBasePowerUpDefinition> RawBasePowerUpAttributes { get; } = new List<ItemBasePowerUpDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition> BasePowerUpAttributes => base.BasePowerUpAttributes ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition, ItemBasePowerUpDefinition>(this.RawBasePowerUpAttributes);

    /// <summary>Gets or sets the key of <see cref="ConsumeEffect"/>.</summary>
    public Guid? ConsumeEffectId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ConsumeEffect"/>.</summary>
    [ForeignKey(nameof(ConsumeEffectId))]
    public MagicEffectDefinition? RawConsumeEffect
    {
        get => base.ConsumeEffect as MagicEffectDefinition;
        set => base.ConsumeEffect = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.MagicEffectDefinition? ConsumeEffect
    {
        get => base.ConsumeEffect;
        set
        {
            base.ConsumeEffect = value;
            this.ConsumeEffectId = this.RawConsumeEffect?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="DropItems"/>.</summary>
    public ICollection<ItemDropItemGroup> RawDropItems { get; } = new List<ItemDropItemGroup>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.ItemDropItemGroup> DropItems => base.DropItems ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.ItemDropItemGroup, ItemDropItemGroup>(this.RawDropItems);

    /// <summary>Gets or sets the key of <see cref="ItemSlot"/>.</summary>
    public Guid? ItemSlotId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ItemSlot"/>.</summary>
    [ForeignKey(nameof(ItemSlotId))]
    public ItemSlotType? RawItemSlot
    {
        get => base.ItemSlot as ItemSlotType;
        set => base.ItemSlot = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemSlotType? ItemSlot
    {
        get => base.ItemSlot;
        set
        {
            base.ItemSlot = value;
            this.ItemSlotId = this.RawItemSlot?.Id;
        }
    }

    /// <summary>Gets the join entries which hold <see cref="PossibleItemOptions"/>.</summary>
    public ICollection<ItemDefinitionItemOptionDefinition> JoinedPossibleItemOptions { get; } = new List<ItemDefinitionItemOptionDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition> PossibleItemOptions => base.PossibleItemOptions ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition, ItemDefinitionItemOptionDefinition>(this.JoinedPossibleItemOptions, joinEntity => joinEntity.ItemOptionDefinition, entity => new ItemDefinitionItemOptionDefinition { ItemDefinition = this, ItemDefinitionId = this.Id, ItemOptionDefinition = (ItemOptionDefinition)entity, ItemOptionDefinitionId = ((ItemOptionDefinition)entity).Id });

    /// <summary>Gets the join entries which hold <see cref="PossibleItemSetGroups"/>.</summary>
    public ICollection<ItemDefinitionItemSetGroup> JoinedPossibleItemSetGroups { get; } = new List<ItemDefinitionItemSetGroup>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemSetGroup> PossibleItemSetGroups => base.PossibleItemSetGroups ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemSetGroup, ItemDefinitionItemSetGroup>(this.JoinedPossibleItemSetGroups, joinEntity => joinEntity.ItemSetGroup, entity => new ItemDefinitionItemSetGroup { ItemDefinition = this, ItemDefinitionId = this.Id, ItemSetGroup = (ItemSetGroup)entity, ItemSetGroupId = ((ItemSetGroup)entity).Id });

    /// <summary>Gets or sets the key of <see cref="PriceDefinition"/>.</summary>
    public Guid? PriceDefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="PriceDefinition"/>.</summary>
    [ForeignKey(nameof(PriceDefinitionId))]
    public ItemPriceDefinition? RawPriceDefinition
    {
        get => base.PriceDefinition as ItemPriceDefinition;
        set => base.PriceDefinition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition? PriceDefinition
    {
        get => base.PriceDefinition;
        set
        {
            base.PriceDefinition = value;
            this.PriceDefinitionId = this.RawPriceDefinition?.Id;
        }
    }

    /// <summary>Gets the join entries which hold <see cref="QualifiedCharacters"/>.</summary>
    public ICollection<ItemDefinitionCharacterClass> JoinedQualifiedCharacters { get; } = new List<ItemDefinitionCharacterClass>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.CharacterClass> QualifiedCharacters => base.QualifiedCharacters ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.CharacterClass, ItemDefinitionCharacterClass>(this.JoinedQualifiedCharacters, joinEntity => joinEntity.CharacterClass, entity => new ItemDefinitionCharacterClass { ItemDefinition = this, ItemDefinitionId = this.Id, CharacterClass = (CharacterClass)entity, CharacterClassId = ((CharacterClass)entity).Id });

    /// <summary>Gets the mapped collection behind <see cref="Requirements"/>.</summary>
    public ICollection<AttributeRequirement> RawRequirements { get; } = new List<AttributeRequirement>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> Requirements => base.Requirements ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement, AttributeRequirement>(this.RawRequirements);

    /// <summary>Gets or sets the key of <see cref="Skill"/>.</summary>
    public Guid? SkillId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Skill"/>.</summary>
    [ForeignKey(nameof(SkillId))]
    public Skill? RawSkill
    {
        get => base.Skill as Skill;
        set => base.Skill = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Skill? Skill
    {
        get => base.Skill;
        set
        {
            base.Skill = value;
            this.SkillId = this.RawSkill?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="StatProfile"/>.</summary>
    public Guid? StatProfileId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="StatProfile"/>.</summary>
    [ForeignKey(nameof(StatProfileId))]
    public ItemStatProfile? RawStatProfile
    {
        get => base.StatProfile as ItemStatProfile;
        set => base.StatProfile = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemStatProfile? StatProfile
    {
        get => base.StatProfile;
        set
        {
            base.StatProfile = value;
            this.StatProfileId = this.RawStatProfile?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
