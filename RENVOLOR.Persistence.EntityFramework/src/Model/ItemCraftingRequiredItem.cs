namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingRequiredItem"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemCraftingRequiredItem), Schema = "config")]
internal partial class ItemCraftingRequiredItem : RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingRequiredItem, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the join entries which hold <see cref="PossibleItems"/>.</summary>
    public ICollection<ItemCraftingRequiredItemItemDefinition> JoinedPossibleItems { get; } = new List<ItemCraftingRequiredItemItemDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemDefinition> PossibleItems => base.PossibleItems ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemDefinition, ItemCraftingRequiredItemItemDefinition>(this.JoinedPossibleItems, joinEntity => joinEntity.ItemDefinition, entity => new ItemCraftingRequiredItemItemDefinition { ItemCraftingRequiredItem = this, ItemCraftingRequiredItemId = this.Id, ItemDefinition = (ItemDefinition)entity, ItemDefinitionId = ((ItemDefinition)entity).Id });

    /// <summary>Gets the join entries which hold <see cref="RequiredItemOptions"/>.</summary>
    public ICollection<ItemCraftingRequiredItemItemOptionType> JoinedRequiredItemOptions { get; } = new List<ItemCraftingRequiredItemItemOptionType>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionType> RequiredItemOptions => base.RequiredItemOptions ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemOptionType, ItemCraftingRequiredItemItemOptionType>(this.JoinedRequiredItemOptions, joinEntity => joinEntity.ItemOptionType, entity => new ItemCraftingRequiredItemItemOptionType { ItemCraftingRequiredItem = this, ItemCraftingRequiredItemId = this.Id, ItemOptionType = (ItemOptionType)entity, ItemOptionTypeId = ((ItemOptionType)entity).Id });

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
