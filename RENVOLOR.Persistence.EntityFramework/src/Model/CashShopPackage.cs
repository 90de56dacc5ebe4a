namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.CashShopPackage"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(CashShopPackage), Schema = "config")]
internal partial class CashShopPackage : RENVOLOR.DataModel.Configuration.CashShopPackage, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="Products"/>.</summary>
    public ICollection<CashShopProduct> RawProducts { get; } = new List<CashShopProduct>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.CashShopProduct> Products => base.Products ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.CashShopProduct, CashShopProduct>(this.RawProducts);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
