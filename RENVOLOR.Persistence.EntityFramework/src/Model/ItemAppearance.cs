namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.ItemAppearance"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemAppearance), Schema = "data")]
internal partial class ItemAppearance : RENVOLOR.DataModel.Entities.ItemAppearance, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Definition"/>.</summary>
    public Guid? DefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Definition"/>.</summary>
    [ForeignKey(nameof(DefinitionId))]
    public ItemDefinition? RawDefinition
    {
        get => base.Definition as ItemDefinition;
        set => base.Definition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemDefinition? Definition
    {
        get => base.Definition;
        set
        {
            base.Definition = value;
            this.DefinitionId = this.RawDefinition?.Id;
        }
    }

    /// <summary>Gets the join entries which hold <see cref="VisibleOptions"/>.</summary>
    public ICollection<ItemAppearanceItemOptionType> JoinedVisibleOptions { get; } = new List<ItemAppearanceItemOptionType>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionType> VisibleOptions => base.VisibleOptions ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemOptionType, ItemAppearanceItemOptionType>(this.JoinedVisibleOptions, joinEntity => joinEntity.ItemOptionType, entity => new ItemAppearanceItemOptionType { ItemAppearance = this, ItemAppearanceId = this.Id, ItemOptionType = (ItemOptionType)entity, ItemOptionTypeId = ((ItemOptionType)entity).Id });

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
