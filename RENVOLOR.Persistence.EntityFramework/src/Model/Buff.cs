namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Buff"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(Buff), Schema = "config")]
internal partial class Buff : RENVOLOR.DataModel.Configuration.Buff, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="MagicEffectDefinition"/>.</summary>
    public Guid? MagicEffectDefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="MagicEffectDefinition"/>.</summary>
    [ForeignKey(nameof(MagicEffectDefinitionId))]
    public MagicEffectDefinition? RawMagicEffectDefinition
    {
        get => base.MagicEffectDefinition as MagicEffectDefinition;
        set => base.MagicEffectDefinition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.MagicEffectDefinition? MagicEffectDefinition
    {
        get => base.MagicEffectDefinition;
        set
        {
            base.MagicEffectDefinition = value;
            this.MagicEffectDefinitionId = this.RawMagicEffectDefinition?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
