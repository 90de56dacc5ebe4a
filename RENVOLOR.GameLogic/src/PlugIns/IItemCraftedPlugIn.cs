using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when item crafted.
/// </summary>
[PlugInPoint("Item crafted", "Plug-ins which are called when item crafted.")]
[System.Runtime.InteropServices.Guid("CE98A631-69C1-9F91-A381-492F87A60D94")]
public interface IItemCraftedPlugIn
{
    /// <summary>
    /// Is called when item crafted.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="result">The result.</param>
    ValueTask ItemCraftedAsync(RENVOLOR.GameLogic.Player player, RENVOLOR.GameLogic.Views.NPC.CraftingResult result);
}
