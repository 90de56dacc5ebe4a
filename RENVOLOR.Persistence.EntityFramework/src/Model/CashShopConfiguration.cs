namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.CashShopConfiguration"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(CashShopConfiguration), Schema = "config")]
internal partial class CashShopConfiguration : RENVOLOR.DataModel.Configuration.CashShopConfiguration, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="Packages"/>.</summary>
    public ICollection<CashShopPackage> RawPackages { get; } = new List<CashShopPackage>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.CashShopPackage> Packages => base.Packages ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.CashShopPackage, CashShopPackage>(this.RawPackages);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
