namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemPriceDefinition), Schema = "config")]
internal partial class ItemPriceDefinition : RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="PricePerLevel"/>.</summary>
    public ICollection<ItemLevelPrice> RawPricePerLevel { get; } = new List<ItemLevelPrice>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemLevelPrice> PricePerLevel => base.PricePerLevel ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemLevelPrice, ItemLevelPrice>(this.RawPricePerLevel);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
