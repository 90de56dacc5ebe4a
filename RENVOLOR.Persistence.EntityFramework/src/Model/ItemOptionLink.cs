namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.ItemOptionLink"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemOptionLink), Schema = "data")]
internal partial class ItemOptionLink : RENVOLOR.DataModel.Entities.ItemOptionLink, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="ItemOption"/>.</summary>
    public Guid? ItemOptionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ItemOption"/>.</summary>
    [ForeignKey(nameof(ItemOptionId))]
    public IncreasableItemOption? RawItemOption
    {
        get => base.ItemOption as IncreasableItemOption;
        set => base.ItemOption = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption? ItemOption
    {
        get => base.ItemOption;
        set
        {
            base.ItemOption = value;
            this.ItemOptionId = this.RawItemOption?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
