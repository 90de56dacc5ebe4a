namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.AppearanceData"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(AppearanceData), Schema = "data")]
internal partial class AppearanceData : RENVOLOR.DataModel.Entities.AppearanceData, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="CharacterClass"/>.</summary>
    public Guid? CharacterClassId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="CharacterClass"/>.</summary>
    [ForeignKey(nameof(CharacterClassId))]
    public CharacterClass? RawCharacterClass
    {
        get => base.CharacterClass as CharacterClass;
        set => base.CharacterClass = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.CharacterClass? CharacterClass
    {
        get => base.CharacterClass;
        set
        {
            base.CharacterClass = value;
            this.CharacterClassId = this.RawCharacterClass?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="EquippedItems"/>.</summary>
    public ICollection<ItemAppearance> RawEquippedItems { get; } = new List<ItemAppearance>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Entities.ItemAppearance> EquippedItems => base.EquippedItems ??= new CollectionAdapter<RENVOLOR.DataModel.Entities.ItemAppearance, ItemAppearance>(this.RawEquippedItems);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
