namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.AccountExternalLink"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(AccountExternalLink), Schema = "data")]
internal partial class AccountExternalLink : RENVOLOR.DataModel.Entities.AccountExternalLink, IIdentifiable
{
    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
