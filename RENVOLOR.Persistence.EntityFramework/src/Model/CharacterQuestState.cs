namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.CharacterQuestState"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(CharacterQuestState), Schema = "data")]
internal partial class CharacterQuestState : RENVOLOR.DataModel.Entities.CharacterQuestState, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="ActiveQuest"/>.</summary>
    public Guid? ActiveQuestId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ActiveQuest"/>.</summary>
    [ForeignKey(nameof(ActiveQuestId))]
    public QuestDefinition? RawActiveQuest
    {
        get => base.ActiveQuest as QuestDefinition;
        set => base.ActiveQuest = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Quests.QuestDefinition? ActiveQuest
    {
        get => base.ActiveQuest;
        set
        {
            base.ActiveQuest = value;
            this.ActiveQuestId = this.RawActiveQuest?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="LastFinishedQuest"/>.</summary>
    public Guid? LastFinishedQuestId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="LastFinishedQuest"/>.</summary>
    [ForeignKey(nameof(LastFinishedQuestId))]
    public QuestDefinition? RawLastFinishedQuest
    {
        get => base.LastFinishedQuest as QuestDefinition;
        set => base.LastFinishedQuest = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Quests.QuestDefinition? LastFinishedQuest
    {
        get => base.LastFinishedQuest;
        set
        {
            base.LastFinishedQuest = value;
            this.LastFinishedQuestId = this.RawLastFinishedQuest?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="RequirementStates"/>.</summary>
    public ICollection<QuestMonsterKillRequirementState> RawRequirementStates { get; } = new List<QuestMonsterKillRequirementState>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState> RequirementStates => base.RequirementStates ??= new CollectionAdapter<RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState, QuestMonsterKillRequirementState>(this.RawRequirementStates);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
