using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Views.NPC;

namespace RENVOLOR.GameLogic.PlayerActions.Craftings;

/// <summary>
/// A handler of a crafting, which mixes the items of the player's temporary storage.
/// </summary>
public interface IItemCraftingHandler
{
    /// <summary>
    /// Mixes the items.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="socketSlot">The socket slot, for craftings which work on sockets.</param>
    /// <returns>The result and the created or upgraded item.</returns>
    ValueTask<(CraftingResult Result, Item? Item)> DoMixAsync(Player player, byte socketSlot);
}
