namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.Item"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(Item), Schema = "data")]
internal partial class Item : RENVOLOR.DataModel.Entities.Item, IIdentifiable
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

    /// <summary>Gets the mapped collection behind <see cref="ItemOptions"/>.</summary>
    public ICollection<ItemOptionLink> RawItemOptions { get; } = new List<ItemOptionLink>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Entities.ItemOptionLink> ItemOptions => base.ItemOptions ??= new CollectionAdapter<RENVOLOR.DataModel.Entities.ItemOptionLink, ItemOptionLink>(this.RawItemOptions);

    /// <summary>Gets the join entries which hold <see cref="ItemSetGroups"/>.</summary>
    public ICollection<ItemItemOfItemSet> JoinedItemSetGroups { get; } = new List<ItemItemOfItemSet>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet> ItemSetGroups => base.ItemSetGroups ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet, ItemItemOfItemSet>(this.JoinedItemSetGroups, joinEntity => joinEntity.ItemOfItemSet, entity => new ItemItemOfItemSet { Item = this, ItemId = this.Id, ItemOfItemSet = (ItemOfItemSet)entity, ItemOfItemSetId = ((ItemOfItemSet)entity).Id });

    /// <summary>Gets or sets the key of <see cref="StorePriceItemDefinition"/>.</summary>
    public Guid? StorePriceItemDefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="StorePriceItemDefinition"/>.</summary>
    [ForeignKey(nameof(StorePriceItemDefinitionId))]
    public ItemDefinition? RawStorePriceItemDefinition
    {
        get => base.StorePriceItemDefinition as ItemDefinition;
        set => base.StorePriceItemDefinition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemDefinition? StorePriceItemDefinition
    {
        get => base.StorePriceItemDefinition;
        set
        {
            base.StorePriceItemDefinition = value;
            this.StorePriceItemDefinitionId = this.RawStorePriceItemDefinition?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
