using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.GameLogic.PlayerActions.Craftings;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.Views.NPC;

namespace RENVOLOR.GameLogic.PlayerActions.Items;

/// <summary>
/// Action to craft (mix) the items of the temporary storage at the opened NPC, e.g. the chaos machine.
/// </summary>
public class ItemCraftAction
{
    /// <summary>
    /// Mixes the items with the crafting of the number, which the opened NPC offers, shows the result and writes it
    /// into the activity log (the items before the mix and those left in the temporary storage).
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="mixTypeId">The number of the crafting.</param>
    /// <param name="socketSlot">The socket slot, for craftings which work on sockets.</param>
    /// <returns>The task.</returns>
    public async ValueTask MixItemsAsync(Player player, byte mixTypeId, byte socketSlot = 0)
    {
        var crafting = player.OpenedNpc?.Definition.ItemCraftings?.FirstOrDefault(c => c.Number == mixTypeId);
        if (crafting is null || CreateHandler(crafting) is not { } handler)
        {
            await player.InvokeViewPlugInAsync<IShowItemCraftingResultPlugIn>(view => view.ShowResultAsync(CraftingResult.IncorrectMixType, null)).ConfigureAwait(false);
            return;
        }

        var before = ActivityLogPlugIn.CaptureItems(player.TemporaryStorage.Items);
        var (result, item) = await handler.DoMixAsync(player, socketSlot).ConfigureAwait(false);
        ActivityLogPlugIn.Get(player.GameContext)?.RecordCraft(player, result, crafting.Name.ToString(), before, player.TemporaryStorage.Items);
        await player.InvokeViewPlugInAsync<IShowItemCraftingResultPlugIn>(view => view.ShowResultAsync(result, item)).ConfigureAwait(false);
    }

    /// <summary>
    /// Creates the handler of the crafting: the class which the crafting names, else the simple handler of its settings.
    /// </summary>
    private static IItemCraftingHandler? CreateHandler(ItemCrafting crafting)
    {
        if (!string.IsNullOrEmpty(crafting.ItemCraftingHandlerClassName)
            && Type.GetType(crafting.ItemCraftingHandlerClassName) is { } type
            && typeof(IItemCraftingHandler).IsAssignableFrom(type))
        {
            return crafting.SimpleCraftingSettings is { } handlerSettings && type.GetConstructor([typeof(SimpleCraftingSettings)]) is not null
                ? (IItemCraftingHandler?)Activator.CreateInstance(type, handlerSettings)
                : (IItemCraftingHandler?)Activator.CreateInstance(type);
        }

        return crafting.SimpleCraftingSettings is { } settings ? new SimpleItemCraftingHandler(settings) : null;
    }
}
