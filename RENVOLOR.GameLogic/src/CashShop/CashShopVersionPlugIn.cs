/*
 * Reacts to player state changes. Returning to character selection closes the cash shop. Moving
 * from character selection into the world shows the configured shop versions, but only when a
 * configuration exists and the feature plug-in is active.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.CashShop;

[PlugIn]
[Display(
	Name = nameof(PlugInResources.CashShopVersionPlugIn_Name),
	Description = nameof(PlugInResources.CashShopVersionPlugIn_Description),
	ResourceType = typeof(PlugInResources))]
[Guid("F93615F5-7924-4CA3-833F-A9040991C4B2")]
public class CashShopVersionPlugIn : IPlayerStateChangedPlugIn
{
	public async ValueTask PlayerStateChangedAsync(Player player, State previousState,
		State currentState)
	{
		// Any return to character selection clears the open flag before other checks.
		if (currentState == PlayerState.CharacterSelection)
		{
			player.IsCashShopOpen = false;
			return;
		}
		// Other transitions, such as map changes inside the world, send nothing.
		if (previousState == PlayerState.CharacterSelection &&
			currentState == PlayerState.EnteredWorld &&
			player.GameContext.Configuration.CashShopConfiguration is { } configuration &&
			CashShopFeaturePlugIn.GetSettings(player.GameContext) is not null)
			await player.InvokeViewPlugInAsync<Views.CashShop.ICashShopViewPlugIn>(plugIn =>
				plugIn.ShowVersionsAsync(configuration)).ConfigureAwait(false);
	}
}
