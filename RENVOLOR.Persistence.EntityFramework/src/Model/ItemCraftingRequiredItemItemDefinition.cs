namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="ItemCraftingRequiredItem"/> and <see cref="ItemDefinition"/>.
/// </summary>
[Table(nameof(ItemCraftingRequiredItemItemDefinition), Schema = "config")]
internal partial class ItemCraftingRequiredItemItemDefinition
{
    /// <summary>Gets or sets the key of <see cref="ItemCraftingRequiredItem"/>.</summary>
    public Guid ItemCraftingRequiredItemId { get; set; }

    /// <summary>Gets or sets the owning ItemCraftingRequiredItem.</summary>
    public ItemCraftingRequiredItem ItemCraftingRequiredItem { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="ItemDefinition"/>.</summary>
    public Guid ItemDefinitionId { get; set; }

    /// <summary>Gets or sets the linked ItemDefinition.</summary>
    public ItemDefinition ItemDefinition { get; set; } = null!;
}
