namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="ItemCraftingRequiredItem"/> and <see cref="ItemOptionType"/>.
/// </summary>
[Table(nameof(ItemCraftingRequiredItemItemOptionType), Schema = "config")]
internal partial class ItemCraftingRequiredItemItemOptionType
{
    /// <summary>Gets or sets the key of <see cref="ItemCraftingRequiredItem"/>.</summary>
    public Guid ItemCraftingRequiredItemId { get; set; }

    /// <summary>Gets or sets the owning ItemCraftingRequiredItem.</summary>
    public ItemCraftingRequiredItem ItemCraftingRequiredItem { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="ItemOptionType"/>.</summary>
    public Guid ItemOptionTypeId { get; set; }

    /// <summary>Gets or sets the linked ItemOptionType.</summary>
    public ItemOptionType ItemOptionType { get; set; } = null!;
}
