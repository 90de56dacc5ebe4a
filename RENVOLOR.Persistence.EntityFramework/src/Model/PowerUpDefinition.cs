namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Attributes.PowerUpDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(PowerUpDefinition), Schema = "config")]
internal partial class PowerUpDefinition : RENVOLOR.DataModel.Attributes.PowerUpDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Boost"/>.</summary>
    public Guid? BoostId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Boost"/>.</summary>
    [ForeignKey(nameof(BoostId))]
    public PowerUpDefinitionValue? RawBoost
    {
        get => base.Boost as PowerUpDefinitionValue;
        set => base.Boost = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? Boost
    {
        get => base.Boost;
        set
        {
            base.Boost = value;
            this.BoostId = this.RawBoost?.Id;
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
