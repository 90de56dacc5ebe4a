namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemOptionOfLevel), Schema = "config")]
internal partial class ItemOptionOfLevel : RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="PowerUpDefinition"/>.</summary>
    public Guid? PowerUpDefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="PowerUpDefinition"/>.</summary>
    [ForeignKey(nameof(PowerUpDefinitionId))]
    public PowerUpDefinition? RawPowerUpDefinition
    {
        get => base.PowerUpDefinition as PowerUpDefinition;
        set => base.PowerUpDefinition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Attributes.PowerUpDefinition? PowerUpDefinition
    {
        get => base.PowerUpDefinition;
        set
        {
            base.PowerUpDefinition = value;
            this.PowerUpDefinitionId = this.RawPowerUpDefinition?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
