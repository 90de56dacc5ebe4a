/*
 * Takes over an NPC talk when a player in a running Doppelganger mini game talks to that game's
 * reward chest, and has the mini game open the chest.
 */
using RENVOLOR.GameLogic.MiniGames.Doppelganger;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns
{
    /// <summary>Opens the Doppelganger reward chest when a player of the
    /// running mini game talks to it.</summary>
    [Guid("3E9A6C51-7B28-4F0D-A1C4-58D2E96B7F30")]
    [PlugIn]
    [Display(Name = nameof(PlugInResources.DoppelgangerRewardChestPlugIn_Name),
             Description = nameof(PlugInResources.DoppelgangerRewardChestPlugIn_Description),
             ResourceType = typeof(PlugInResources))]
    public class DoppelgangerRewardChestPlugIn : IPlayerTalkToNpcPlugIn
    {
        public async ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
        {
            // If any check fails, the event is left unhandled for other plug-ins: the player must
            // be in a Doppelganger game, the NPC a Destructible, and that one its reward chest.
            if (player.CurrentMiniGame is not DoppelgangerContext doppelganger ||
                npc is not Destructible chest || !doppelganger.IsRewardChest(chest))
                return;

            // This is set before the await, so the event counts as handled even if opening the
            // chest throws.
            eventArgs.HasBeenHandled = true;
            await doppelganger.OpenRewardChestAsync(player, chest).ConfigureAwait(false);
        }
    }
}
