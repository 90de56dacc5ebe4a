namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(QuestMonsterKillRequirementState), Schema = "data")]
internal partial class QuestMonsterKillRequirementState : RENVOLOR.DataModel.Entities.QuestMonsterKillRequirementState, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Requirement"/>.</summary>
    public Guid? RequirementId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Requirement"/>.</summary>
    [ForeignKey(nameof(RequirementId))]
    public QuestMonsterKillRequirement? RawRequirement
    {
        get => base.Requirement as QuestMonsterKillRequirement;
        set => base.Requirement = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement? Requirement
    {
        get => base.Requirement;
        set
        {
            base.Requirement = value;
            this.RequirementId = this.RawRequirement?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
