using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Views.NPC;

namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// Action to talk to an NPC: the <see cref="INpcTalkStartedPlugIn"/>s learn of it, the <see cref="IPlayerTalkToNpcPlugIn"/>s may
/// handle the talk; otherwise the window of the NPC opens. Leaving the dialog of another NPC for it gives the items left
/// in the chaos machine back to the inventory (<see cref="Player.ReturnTemporaryItemsAsync"/>).
/// </summary>
public class TalkNpcAction
{
    /// <summary>
    /// The range in which a player can talk to an NPC.
    /// </summary>
    public const int TalkRange = 5;

    /// <summary>
    /// Lets the player talk to the NPC.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="npc">The NPC.</param>
    /// <returns>The task.</returns>
    public async ValueTask TalkToNpcAsync(Player player, NonPlayerCharacter npc)
    {
        if (npc.CurrentMap != player.CurrentMap || !player.IsInRange(npc.Position, TalkRange))
        {
            return;
        }

        if (player.OpenedNpc is { } previous && previous != npc)
        {
            await player.ReturnTemporaryItemsAsync().ConfigureAwait(false);
        }

        player.OpenedNpc = npc;
        if (player.GameContext.PlugInManager.GetPlugInPoint<INpcTalkStartedPlugIn>() is { } talkStarted)
        {
            await talkStarted.NpcTalkStartedAsync(player, npc).ConfigureAwait(false);
        }

        var eventArgs = new NpcTalkEventArgs();
        if (player.GameContext.PlugInManager.GetPlugInPoint<IPlayerTalkToNpcPlugIn>() is { } plugIn)
        {
            await plugIn.PlayerTalksToNpcAsync(player, npc, eventArgs).ConfigureAwait(false);
        }

        if (eventArgs.HasBeenHandled)
        {
            if (!eventArgs.LeavesDialogOpen && player.OpenedNpc == npc)
            {
                player.OpenedNpc = null;
            }

            return;
        }

        if (npc.Definition.NpcWindow is NpcWindow.None or NpcWindow.Undefined)
        {
            player.OpenedNpc = null;
            return;
        }

        await player.InvokeViewPlugInAsync<IOpenNpcWindowPlugIn>(view => view.OpenNpcWindowAsync(npc.Definition.NpcWindow)).ConfigureAwait(false);
        if (npc.Definition.NpcWindow is NpcWindow.VaultStorage)
        {
            await player.OpenVaultAsync().ConfigureAwait(false);
        }
    }
}
