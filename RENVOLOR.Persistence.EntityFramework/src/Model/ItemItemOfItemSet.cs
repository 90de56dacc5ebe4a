namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="Item"/> and <see cref="ItemOfItemSet"/>.
/// </summary>
[Table(nameof(ItemItemOfItemSet), Schema = "data")]
internal partial class ItemItemOfItemSet
{
    /// <summary>Gets or sets the key of <see cref="Item"/>.</summary>
    public Guid ItemId { get; set; }

    /// <summary>Gets or sets the owning Item.</summary>
    public Item Item { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="ItemOfItemSet"/>.</summary>
    public Guid ItemOfItemSetId { get; set; }

    /// <summary>Gets or sets the linked ItemOfItemSet.</summary>
    public ItemOfItemSet ItemOfItemSet { get; set; } = null!;
}
