namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.AttributeSystem.ConstValueAttribute"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ConstValueAttribute), Schema = "config")]
internal partial class ConstValueAttribute : RENVOLOR.AttributeSystem.ConstValueAttribute, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Definition"/>.</summary>
    public Guid? DefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Definition"/>.</summary>
    [ForeignKey(nameof(DefinitionId))]
    public AttributeDefinition? RawDefinition
    {
        get => base.Definition as AttributeDefinition;
        set => base.Definition = value!;
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
