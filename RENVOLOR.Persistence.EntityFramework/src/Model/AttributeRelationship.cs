namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.AttributeSystem.AttributeRelationship"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(AttributeRelationship), Schema = "config")]
internal partial class AttributeRelationship : RENVOLOR.AttributeSystem.AttributeRelationship, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="InputAttribute"/>.</summary>
    public Guid? InputAttributeId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="InputAttribute"/>.</summary>
    [ForeignKey(nameof(InputAttributeId))]
    public AttributeDefinition? RawInputAttribute
    {
        get => base.InputAttribute as AttributeDefinition;
        set => base.InputAttribute = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.AttributeSystem.AttributeDefinition? InputAttribute
    {
        get => base.InputAttribute;
        set
        {
            base.InputAttribute = value;
            this.InputAttributeId = this.RawInputAttribute?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="OperandAttribute"/>.</summary>
    public Guid? OperandAttributeId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="OperandAttribute"/>.</summary>
    [ForeignKey(nameof(OperandAttributeId))]
    public AttributeDefinition? RawOperandAttribute
    {
        get => base.OperandAttribute as AttributeDefinition;
        set => base.OperandAttribute = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.AttributeSystem.AttributeDefinition? OperandAttribute
    {
        get => base.OperandAttribute;
        set
        {
            base.OperandAttribute = value;
            this.OperandAttributeId = this.RawOperandAttribute?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="TargetAttribute"/>.</summary>
    public Guid? TargetAttributeId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="TargetAttribute"/>.</summary>
    [ForeignKey(nameof(TargetAttributeId))]
    public AttributeDefinition? RawTargetAttribute
    {
        get => base.TargetAttribute as AttributeDefinition;
        set => base.TargetAttribute = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.AttributeSystem.AttributeDefinition? TargetAttribute
    {
        get => base.TargetAttribute;
        set
        {
            base.TargetAttribute = value;
            this.TargetAttributeId = this.RawTargetAttribute?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
