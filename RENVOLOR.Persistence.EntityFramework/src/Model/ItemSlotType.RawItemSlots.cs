namespace RENVOLOR.Persistence.EntityFramework.Model;

/// <summary>
/// The stored column of the item slots.
/// </summary>
internal partial class ItemSlotType
{
    /// <summary>Gets or sets the item slots as they are stored.</summary>
    public string? RawItemSlots
    {
        get => string.Join(',', this.ItemSlots);
        set => this.ItemSlots = (value ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
    }
}
