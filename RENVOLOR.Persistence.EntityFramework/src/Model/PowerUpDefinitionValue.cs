namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(PowerUpDefinitionValue), Schema = "config")]
internal partial class PowerUpDefinitionValue : RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the value of the <see cref="RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue.ConstantValue"/>, which is stored in this column.</summary>
    public override float Value
    {
        get => this.ConstantValue?.Value ?? 0;
        set => (this.ConstantValue ??= new()).Value = value;
    }

    /// <summary>Gets or sets the aggregate type of the <see cref="RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue.ConstantValue"/>, which is stored in this column.</summary>
    public override RENVOLOR.AttributeSystem.AggregateType AggregateType
    {
        get => this.ConstantValue?.AggregateType ?? default;
        set => (this.ConstantValue ??= new()).AggregateType = value;
    }

    /// <summary>Gets the mapped collection behind <see cref="RelatedValues"/>.</summary>
    public ICollection<AttributeRelationship> RawRelatedValues { get; } = new List<AttributeRelationship>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.AttributeSystem.AttributeRelationship> RelatedValues => base.RelatedValues ??= new CollectionAdapter<RENVOLOR.AttributeSystem.AttributeRelationship, AttributeRelationship>(this.RawRelatedValues);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
