namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Join entity of the many-to-many link between <see cref="ItemAppearance"/> and <see cref="ItemOptionType"/>.
/// </summary>
[Table(nameof(ItemAppearanceItemOptionType), Schema = "data")]
internal partial class ItemAppearanceItemOptionType
{
    /// <summary>Gets or sets the key of <see cref="ItemAppearance"/>.</summary>
    public Guid ItemAppearanceId { get; set; }

    /// <summary>Gets or sets the owning ItemAppearance.</summary>
    public ItemAppearance ItemAppearance { get; set; } = null!;

    /// <summary>Gets or sets the key of <see cref="ItemOptionType"/>.</summary>
    public Guid ItemOptionTypeId { get; set; }

    /// <summary>Gets or sets the linked ItemOptionType.</summary>
    public ItemOptionType ItemOptionType { get; set; } = null!;
}
