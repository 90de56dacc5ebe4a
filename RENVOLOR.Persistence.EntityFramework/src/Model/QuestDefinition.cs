namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Quests.QuestDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(QuestDefinition), Schema = "config")]
internal partial class QuestDefinition : RENVOLOR.DataModel.Configuration.Quests.QuestDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="QualifiedCharacter"/>.</summary>
    public Guid? QualifiedCharacterId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="QualifiedCharacter"/>.</summary>
    [ForeignKey(nameof(QualifiedCharacterId))]
    public CharacterClass? RawQualifiedCharacter
    {
        get => base.QualifiedCharacter as CharacterClass;
        set => base.QualifiedCharacter = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.CharacterClass? QualifiedCharacter
    {
        get => base.QualifiedCharacter;
        set
        {
            base.QualifiedCharacter = value;
            this.QualifiedCharacterId = this.RawQualifiedCharacter?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="QuestGiver"/>.</summary>
    public Guid? QuestGiverId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="QuestGiver"/>.</summary>
    [ForeignKey(nameof(QuestGiverId))]
    public MonsterDefinition? RawQuestGiver
    {
        get => base.QuestGiver as MonsterDefinition;
        set => base.QuestGiver = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.MonsterDefinition? QuestGiver
    {
        get => base.QuestGiver;
        set
        {
            base.QuestGiver = value;
            this.QuestGiverId = this.RawQuestGiver?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="RequiredItems"/>.</summary>
    public ICollection<QuestItemRequirement> RawRequiredItems { get; } = new List<QuestItemRequirement>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement> RequiredItems => base.RequiredItems ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement, QuestItemRequirement>(this.RawRequiredItems);

    /// <summary>Gets the mapped collection behind <see cref="RequiredMonsterKills"/>.</summary>
    public ICollection<QuestMonsterKillRequirement> RawRequiredMonsterKills { get; } = new List<QuestMonsterKillRequirement>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement> RequiredMonsterKills => base.RequiredMonsterKills ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement, QuestMonsterKillRequirement>(this.RawRequiredMonsterKills);

    /// <summary>Gets the mapped collection behind <see cref="Rewards"/>.</summary>
    public ICollection<QuestReward> RawRewards { get; } = new List<QuestReward>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Quests.QuestReward> Rewards => base.Rewards ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Quests.QuestReward, QuestReward>(this.RawRewards);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
