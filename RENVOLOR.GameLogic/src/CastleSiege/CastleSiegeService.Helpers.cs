/*
 * Grants Castle Siege lord items in two ways. One places a new item straight into an online
 * player's inventory. The other records pending rewards by character id in a separate persistence
 * context and saves them in one batch.
 */
using System;
using System.Collections.Generic;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.GameLogic.Views.NPC;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// Provides Castle Siege service behavior.
/// </summary>
public sealed partial class CastleSiegeService
{
    private static async ValueTask<bool> TryGrantLordItemAsync(Player player, ItemDefinition itemDefinition)
    {
        if (player.Inventory is null)
        {
            return false;
        }

        var item = player.PersistenceContext.CreateNew<Item>();
        item.Definition = itemDefinition;
        // Stackable items start at durability 1; other items take the definition's full
        // durability.
        item.Durability = item.IsStackable() ? 1 : itemDefinition.Durability;

        if (!await player.Inventory.AddItemAsync(item).ConfigureAwait(false))
        {
            // If the inventory rejects the item, the item is deleted from the player's persistence
            // context so it is not saved without a place.
            await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
            return false;
        }

        // The client is only told about the item after it was added.
        await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(v => v.ItemAppearAsync(item)).ConfigureAwait(false);
        return true;
    }

    private static async ValueTask CreateLordRewardsAsync(IGameContext gameContext, IReadOnlyCollection<Guid> lordIds, ItemDefinition lordItem)
    {
        // An empty id list returns before any persistence context is created.
        if (lordIds.Count == 0)
        {
            return;
        }

        // A typed context just for pending rewards, separate from any player's context; `using`
        // disposes it when the method ends.
        using var externalContext = gameContext.PersistenceContextProvider.CreateNewTypedContext(typeof(CastleSiegePendingReward), false, gameContext.Configuration);

        foreach (var id in lordIds)
        {
            var reward = externalContext.CreateNew<CastleSiegePendingReward>();
            reward.CharacterId = id;
            reward.ItemDefinitionId = lordItem.GetId();
        }

        // One save writes all rewards; an id that appears twice in the list gets two reward rows.
        await externalContext.SaveChangesAsync().ConfigureAwait(false);
    }

}
