/*
 * Handles the castle siege rewards stored as pending for a character when the player moves from
 * character selection into the world. Each pending entry is matched to an item definition by id.
 * Entries whose definition no longer exists are logged and deleted, entries the player can receive
 * are deleted, and the rest stay stored for a later login. Progress is saved once at the end, and
 * only if something was deleted.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.CastleSiege;

[PlugIn]
[Display(Name = nameof(PlugInResources.CastleSiegePendingRewardPlugIn_Name), Description = nameof(PlugInResources.CastleSiegePendingRewardPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("EA4DB403-84F2-4E31-B4D4-441B3EADFCB6")]
public class CastleSiegePendingRewardPlugIn : IPlayerStateChangedPlugIn
{
	public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
	{
		// Only this exact transition triggers processing, so the check runs once per entry into
		// the world.
		if (previousState != PlayerState.CharacterSelection || currentState != PlayerState.EnteredWorld)
			return;

		if (player.SelectedCharacter is not { } character)
			return;

		var pendingRewards = await player.PersistenceContext.GetPendingCastleSiegeRewardsAsync(character.Id).ConfigureAwait(false);
		var hasChanges = false;

		foreach (var pendingReward in pendingRewards)
		{
			// Linear search over all configured items by their id.
			var definition = player.GameContext.Configuration.Items.FirstOrDefault(item => item.GetId() == pendingReward.ItemDefinitionId);
			if (definition is null)
			{
				player.Logger.LogWarning("Discarding Castle Siege reward {RewardId} because item definition {ItemDefinitionId} is unavailable.", pendingReward.Id, pendingReward.ItemDefinitionId);
				await player.PersistenceContext.DeleteAsync(pendingReward).ConfigureAwait(false);
				hasChanges = true;
				continue;
			}

			if (!await player.CanReceiveItemAsync(definition).ConfigureAwait(false))
			{
				// The entry is left in storage so the next login retries it.
				continue;
			}

			await player.PersistenceContext.DeleteAsync(pendingReward).ConfigureAwait(false);
			hasChanges = true;
		}

		// Saving once after the loop avoids a save per deleted entry.
		if (hasChanges)
		{
			await player.SaveProgressAsync().ConfigureAwait(false);
		}
	}
}
