namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemLevelBonusTable), Schema = "config")]
internal partial class ItemLevelBonusTable : RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="BonusPerLevel"/>.</summary>
    public ICollection<LevelBonus> RawBonusPerLevel { get; } = new List<LevelBonus>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.LevelBonus> BonusPerLevel => base.BonusPerLevel ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.LevelBonus, LevelBonus>(this.RawBonusPerLevel);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
