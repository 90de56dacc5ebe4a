using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Extensions which tell the kinds of items and item options apart.
/// </summary>
public static class ItemKindExtensions
{
    /// <summary>The Lost Map, which a full stack of Symbols of Kundun turns into.</summary>
    private static readonly ItemIdentifier LostMap = new(28, 14);

    /// <summary>The Symbol of Kundun.</summary>
    private static readonly ItemIdentifier SymbolOfKundun = new(29, 14);

    /// <summary>The numbers of the transformation rings in the ring group 13.</summary>
    private static readonly HashSet<short> TransformationRingNumbers = [10, 39, 40, 41, 42, 68, 76, 122];

    /// <summary>
    /// Determines whether the item has an excellent option.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns><c>true</c> if the item is excellent.</returns>
    public static bool IsExcellent(this Item item) => item.ItemOptions.Any(link => link.ItemOption?.OptionType == ItemOptionTypes.Excellent);

    /// <summary>
    /// Determines whether the option is fixed, i.e. it has no levels which raise its value.
    /// </summary>
    /// <param name="option">The option.</param>
    /// <returns><c>true</c> if the option is fixed.</returns>
    public static bool IsFixedOption(this IncreasableItemOption option) => option.LevelDependentOptions.Count == 0;

    /// <summary>
    /// Determines whether the item is worn in the wings slot.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns><c>true</c> if the item is a wing.</returns>
    public static bool IsWing(this Item item) => item.Definition?.ItemSlot?.ItemSlots.Contains(InventoryConstants.WingsSlot) ?? false;

    /// <summary>
    /// Determines whether the item is a transformation ring.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns><c>true</c> if the item is a transformation ring.</returns>
    public static bool IsTransformationRing(this Item item) => item.Definition is { Group: 13 } definition && TransformationRingNumbers.Contains(definition.Number);

    /// <summary>
    /// Determines whether the durability of the item wears over the time it's worn: jewelry (rings and pendants) and wings.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns><c>true</c> if the item decays over time.</returns>
    public static bool IsTimeDecaying(this Item item) => item.Definition?.ItemSlot?.ItemSlots.Any(slot => slot is InventoryConstants.WingsSlot or InventoryConstants.PendantSlot or InventoryConstants.Ring1Slot or InventoryConstants.Ring2Slot) ?? false;

    /// <summary>
    /// Determines whether the item is a Symbol of Kundun.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns><c>true</c> if the item is a Symbol of Kundun.</returns>
    public static bool IsSymbolOfKundun(this Item item) => item.Definition is { } definition && new ItemIdentifier(definition.Number, definition.Group) == SymbolOfKundun;

    /// <summary>
    /// Determines whether the definition is the one of the Lost Map.
    /// </summary>
    /// <param name="definition">The item definition.</param>
    /// <returns><c>true</c> if it's the Lost Map.</returns>
    public static bool IsLostMap(this ItemDefinition definition) => new ItemIdentifier(definition.Number, definition.Group) == LostMap;
}
