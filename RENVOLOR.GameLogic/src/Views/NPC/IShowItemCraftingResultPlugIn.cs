using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.Views.NPC;

/// <summary>
/// The view which shows the result of a crafting.
/// </summary>
public interface IShowItemCraftingResultPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the result of the crafting.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <param name="createdItem">The item which the crafting created or upgraded, if any.</param>
    ValueTask ShowResultAsync(CraftingResult result, Item? createdItem);
}
