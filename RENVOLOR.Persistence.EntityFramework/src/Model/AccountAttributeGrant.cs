namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.AccountAttributeGrant"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(AccountAttributeGrant), Schema = "data")]
internal partial class AccountAttributeGrant : RENVOLOR.DataModel.Entities.AccountAttributeGrant, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Attribute"/>.</summary>
    public Guid? AttributeId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Attribute"/>.</summary>
    [ForeignKey(nameof(AttributeId))]
    public AttributeDefinition? RawAttribute
    {
        get => base.Attribute as AttributeDefinition;
        set => base.Attribute = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.AttributeSystem.AttributeDefinition? Attribute
    {
        get => base.Attribute;
        set
        {
            base.Attribute = value;
            this.AttributeId = this.RawAttribute?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
