namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemSetGroup"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemSetGroup), Schema = "config")]
internal partial class ItemSetGroup : RENVOLOR.DataModel.Configuration.Items.ItemSetGroup, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="Items"/>.</summary>
    public ICollection<ItemOfItemSet> RawItems { get; } = new List<ItemOfItemSet>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet> Items => base.Items ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet, ItemOfItemSet>(this.RawItems);

    /// <summary>Gets or sets the key of <see cref="Options"/>.</summary>
    public Guid? OptionsId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Options"/>.</summary>
    [ForeignKey(nameof(OptionsId))]
    public ItemOptionDefinition? RawOptions
    {
        get => base.Options as ItemOptionDefinition;
        set => base.Options = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition? Options
    {
        get => base.Options;
        set
        {
            base.Options = value;
            this.OptionsId = this.RawOptions?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
