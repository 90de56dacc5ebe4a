/*
 * When a player talks to the NPC numbered 900, marks the talk as handled and asks the player's
 * client to show the arena travel window with an open flag.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>
/// The herald who sends the player to the Duel Arena.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.ArenaHeraldPlugIn_Name), Description = nameof(PlugInResources.ArenaHeraldPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("D81F4C36-5A92-4E07-B3C8-1F6E2A9D7B54")]
public sealed class ArenaHeraldPlugIn : IPlayerTalkToNpcPlugIn
{
	/// <summary>
	/// The herald's NPC number.
	/// </summary>
	public const short HeraldNumber = 900;

	public async ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
	{
		// Any other NPC returns at once without touching the event arguments.
		if (npc.Definition.Number != HeraldNumber)
		{
			return;
		}

		// This is set before the view call, so the talk already counts as handled if that call
		// fails.
		eventArgs.HasBeenHandled = true;
		await player.InvokeViewPlugInAsync<IRenvolorArenaTravelViewPlugIn>(p => p.ShowArenaTravelAsync("{\"open\":true}"))
			.ConfigureAwait(false);
	}
}
