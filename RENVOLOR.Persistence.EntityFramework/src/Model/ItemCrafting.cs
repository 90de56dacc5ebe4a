namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemCrafting), Schema = "config")]
internal partial class ItemCrafting : RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="SimpleCraftingSettings"/>.</summary>
    public Guid? SimpleCraftingSettingsId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="SimpleCraftingSettings"/>.</summary>
    [ForeignKey(nameof(SimpleCraftingSettingsId))]
    public SimpleCraftingSettings? RawSimpleCraftingSettings
    {
        get => base.SimpleCraftingSettings as SimpleCraftingSettings;
        set => base.SimpleCraftingSettings = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.ItemCrafting.SimpleCraftingSettings? SimpleCraftingSettings
    {
        get => base.SimpleCraftingSettings;
        set
        {
            base.SimpleCraftingSettings = value;
            this.SimpleCraftingSettingsId = this.RawSimpleCraftingSettings?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
