namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ItemCraftingResultItem), Schema = "config")]
internal partial class ItemCraftingResultItem : RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="ItemDefinition"/>.</summary>
    public Guid? ItemDefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ItemDefinition"/>.</summary>
    [ForeignKey(nameof(ItemDefinitionId))]
    public ItemDefinition? RawItemDefinition
    {
        get => base.ItemDefinition as ItemDefinition;
        set => base.ItemDefinition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemDefinition? ItemDefinition
    {
        get => base.ItemDefinition;
        set
        {
            base.ItemDefinition = value;
            this.ItemDefinitionId = this.RawItemDefinition?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
