namespace RENVOLOR.Web.Shared.Components.ItemPicker;

/// <summary>
/// The filter of an <see cref="ItemPicker"/>.
/// </summary>
public class ItemPickerFilter
{
    /// <summary>
    /// Gets or sets the text which the names of the shown definitions contain.
    /// </summary>
    public string Text { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the item group (category) of the shown definitions; -1 shows all.
    /// </summary>
    public int Category { get; set; } = -1;

    /// <summary>
    /// Gets or sets the index of the character class in <see cref="ItemPicker.Classes"/> which must be able to wear the
    /// shown definitions; -1 shows all.
    /// </summary>
    public int ClassIndex { get; set; } = -1;
}
