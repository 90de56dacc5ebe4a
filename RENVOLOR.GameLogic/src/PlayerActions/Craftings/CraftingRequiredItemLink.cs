using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlayerActions.Craftings;

/// <summary>
/// The items of the temporary storage which fulfill one requirement of a crafting.
/// </summary>
public class CraftingRequiredItemLink
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CraftingRequiredItemLink"/> class.
    /// </summary>
    /// <param name="items">The items.</param>
    /// <param name="itemRequirement">The requirement.</param>
    public CraftingRequiredItemLink(IEnumerable<Item> items, ItemCraftingRequiredItem itemRequirement)
    {
        this.Items = items;
        this.ItemRequirement = itemRequirement;
    }

    /// <summary>
    /// Gets the items.
    /// </summary>
    public IEnumerable<Item> Items { get; }

    /// <summary>
    /// Gets the requirement.
    /// </summary>
    public ItemCraftingRequiredItem ItemRequirement { get; }
}
