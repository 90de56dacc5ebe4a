namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.Character"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(Character), Schema = "data")]
internal partial class Character : RENVOLOR.DataModel.Entities.Character, IIdentifiable
{
    /// <summary>Gets the mapped collection behind <see cref="Attributes"/>.</summary>
    public ICollection<StatAttribute> RawAttributes { get; } = new List<StatAttribute>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.AttributeSystem.StatAttribute> Attributes => base.Attributes ??= new CollectionAdapter<RENVOLOR.AttributeSystem.StatAttribute, StatAttribute>(this.RawAttributes);

    /// <summary>Gets or sets the key of <see cref="CharacterClass"/>.</summary>
    public Guid? CharacterClassId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="CharacterClass"/>.</summary>
    [ForeignKey(nameof(CharacterClassId))]
    public CharacterClass? RawCharacterClass
    {
        get => base.CharacterClass as CharacterClass;
        set => base.CharacterClass = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.CharacterClass? CharacterClass
    {
        get => base.CharacterClass;
        set
        {
            base.CharacterClass = value;
            this.CharacterClassId = this.RawCharacterClass?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="CurrentMap"/>.</summary>
    public Guid? CurrentMapId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="CurrentMap"/>.</summary>
    [ForeignKey(nameof(CurrentMapId))]
    public GameMapDefinition? RawCurrentMap
    {
        get => base.CurrentMap as GameMapDefinition;
        set => base.CurrentMap = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.GameMapDefinition? CurrentMap
    {
        get => base.CurrentMap;
        set
        {
            base.CurrentMap = value;
            this.CurrentMapId = this.RawCurrentMap?.Id;
        }
    }

    /// <summary>Gets the join entries which hold <see cref="DropItemGroups"/>.</summary>
    public ICollection<CharacterDropItemGroup> JoinedDropItemGroups { get; } = new List<CharacterDropItemGroup>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.DropItemGroup> DropItemGroups => base.DropItemGroups ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.DropItemGroup, CharacterDropItemGroup>(this.JoinedDropItemGroups, joinEntity => joinEntity.DropItemGroup, entity => new CharacterDropItemGroup { Character = this, CharacterId = this.Id, DropItemGroup = (DropItemGroup)entity, DropItemGroupId = ((DropItemGroup)entity).Id });

    /// <summary>Gets or sets the key of <see cref="Inventory"/>.</summary>
    public Guid? InventoryId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Inventory"/>.</summary>
    [ForeignKey(nameof(InventoryId))]
    public ItemStorage? RawInventory
    {
        get => base.Inventory as ItemStorage;
        set => base.Inventory = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Entities.ItemStorage? Inventory
    {
        get => base.Inventory;
        set
        {
            base.Inventory = value;
            this.InventoryId = this.RawInventory?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="LearnedSkills"/>.</summary>
    public ICollection<SkillEntry> RawLearnedSkills { get; } = new List<SkillEntry>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Entities.SkillEntry> LearnedSkills => base.LearnedSkills ??= new CollectionAdapter<RENVOLOR.DataModel.Entities.SkillEntry, SkillEntry>(this.RawLearnedSkills);

    /// <summary>Gets the mapped collection behind <see cref="Letters"/>.</summary>
    public ICollection<LetterHeader> RawLetters { get; } = new List<LetterHeader>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.Interfaces.LetterHeader> Letters => base.Letters ??= new CollectionAdapter<RENVOLOR.Interfaces.LetterHeader, LetterHeader>(this.RawLetters);

    /// <summary>Gets the mapped collection behind <see cref="QuestStates"/>.</summary>
    public ICollection<CharacterQuestState> RawQuestStates { get; } = new List<CharacterQuestState>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Entities.CharacterQuestState> QuestStates => base.QuestStates ??= new CollectionAdapter<RENVOLOR.DataModel.Entities.CharacterQuestState, CharacterQuestState>(this.RawQuestStates);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
