/*
 * Hooks NPC talk events so that talking to the configured exchange NPC sends the player's Muun
 * state with the exchange opened. It acts only when the Season Nine plug-in exists and is active,
 * has the exchange enabled, and has a positive NPC number.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

[PlugIn]
[Display(
    Name = "RENVOLOR Muun exchange NPC",
    Description = "Talking to the Muun exchange NPC (Monica) opens the Wizardry Stone exchange.")]
[Guid("B5D3A7E2-4C19-48F6-9E0A-6A2F1C83D7B4")]
public sealed class MuunExchangeNpcPlugIn : IPlayerTalkToNpcPlugIn
{
    public async ValueTask PlayerTalksToNpcAsync(
        Player player,
        NonPlayerCharacter npc,
        NpcTalkEventArgs eventArgs)
    {
        // Any failed check returns without touching the event, leaving it to other talk handlers.
        if (eventArgs.HasBeenHandled
            || SeasonNineSystemsPlugIn.Get(player.GameContext) is not { } plugIn
            || plugIn.Configuration is not { MuunExchangeEnabled: true } configuration
            || !plugIn.IsActive()
            || configuration.MuunExchangeNpcNumber <= 0
            || npc.Definition.Number != configuration.MuunExchangeNpcNumber)
        {
            return;
        }

        // Marking the event handled stops later handlers that check this flag, as this one does,
        // from also responding.
        eventArgs.HasBeenHandled = true;
        eventArgs.LeavesDialogOpen = false;

        await plugIn.Muuns.SendStateAsync(player, requested: true, openExchange: true).ConfigureAwait(false);
    }
}
