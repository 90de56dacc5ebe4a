/*
 * Turns a stacked Symbol of Kundun into a Lost Map in place once the stack reaches its
 * definition's durability. The item first disappears from the player's view, then its definition
 * and durability are swapped, and then it appears again. If no Lost Map definition is configured,
 * only a warning is logged.
 */
namespace RENVOLOR.GameLogic.PlugIns;

using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

/// <summary>
/// Converts a fully stacked Symbol of Kundun into a Lost Map item.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.SymbolOfKundunStackedPlugIn_Name),
    Description = nameof(PlugInResources.SymbolOfKundunStackedPlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("F07A9CED-F43E-4824-9587-F5C3C3187A13")]
public sealed class SymbolOfKundunStackedPlugIn : IItemStackedPlugIn
{
    /// <inheritdoc/>
    public async ValueTask ItemStackedAsync(Player player, Item sourceItem, Item targetItem)
    {
        if (!targetItem.IsSymbolOfKundun())
        {
            return;
        }

        // Returns while durability is below the definition's value. If Definition is null, the
        // lifted comparison is false, so the item still converts.
        if (targetItem.Durability < targetItem.Definition?.Durability)
        {
            return;
        }

        var lostMap = player.GameContext.Configuration.Items.FirstOrDefault(item => item.IsLostMap());
        if (lostMap is null)
        {
            player.Logger.LogWarning("Lost map definition not found.");
            return;
        }

        // Removal is sent before the definition changes and appearance after it, so the player's
        // view replaces the old item in the same slot.
        await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(
            plugIn => plugIn.RemoveItemAsync(targetItem.ItemSlot))
            .ConfigureAwait(false);

        targetItem.Definition = lostMap;
        targetItem.Durability = 1;

        await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(
            plugIn => plugIn.ItemAppearAsync(targetItem))
            .ConfigureAwait(false);
    }
}
