namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.MonsterAttribute"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(MonsterAttribute), Schema = "config")]
internal partial class MonsterAttribute : RENVOLOR.DataModel.Configuration.MonsterAttribute, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="AttributeDefinition"/>.</summary>
    public Guid? AttributeDefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="AttributeDefinition"/>.</summary>
    [ForeignKey(nameof(AttributeDefinitionId))]
    public AttributeDefinition? RawAttributeDefinition
    {
        get => base.AttributeDefinition as AttributeDefinition;
        set => base.AttributeDefinition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.AttributeSystem.AttributeDefinition? AttributeDefinition
    {
        get => base.AttributeDefinition;
        set
        {
            base.AttributeDefinition = value;
            this.AttributeDefinitionId = this.RawAttributeDefinition?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
