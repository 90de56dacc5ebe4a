namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.SkillComboDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(SkillComboDefinition), Schema = "config")]
internal partial class SkillComboDefinition : RENVOLOR.DataModel.Configuration.SkillComboDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="Steps"/>.</summary>
    public ICollection<SkillComboStep> RawSteps { get; } = new List<SkillComboStep>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.SkillComboStep> Steps => base.Steps ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.SkillComboStep, SkillComboStep>(this.RawSteps);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
