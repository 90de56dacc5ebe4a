namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.SkillEntry"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(SkillEntry), Schema = "data")]
internal partial class SkillEntry : RENVOLOR.DataModel.Entities.SkillEntry, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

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

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
