/*
 * Opens the Castle Siege controller dialog when a player talks to the guardsman NPC (default
 * number 224). It only does so if the siege configuration found for that player is enabled and the
 * player is on the configured siege map. The public constructor finds the siege context with
 * `GetCastleSiegeContext` on the player. The internal constructor takes any lookup function
 * instead.
 */
using RENVOLOR.PlugIns;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Views.NPC;

namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// Represents the plugin for Castle Siege registration guardsman NPC dialogs.
/// </summary>
[System.Runtime.InteropServices.Guid("FD52C99B-4D0B-4547-B4B4-7DE66FA79819")]
[PlugIn]
[Display(Name = nameof(PlugInResources.CastleSiegeRegistrationGuardsmanTalkPlugIn_Name), Description = nameof(PlugInResources.CastleSiegeRegistrationGuardsmanTalkPlugIn_Description), ResourceType = typeof(GameLogic.Properties.PlugInResources))]
public sealed class CastleSiegeRegistrationGuardsmanTalkPlugIn : NpcTalkPlugInBase
{
    internal const short GuardsmanNumber = 224;
    private readonly Func<Player, CastleSiegeContext?> _contextResolver;

    /// <summary>
    /// Creates a new plugin instance.
    /// </summary>
    public CastleSiegeRegistrationGuardsmanTalkPlugIn() : this(p => p.GetCastleSiegeContext())
    {
    }

    /// <summary>
    /// Any function from player to siege context can be passed here; the public constructor passes
    /// `p =&gt; p.GetCastleSiegeContext()`.
    /// </summary>
    internal CastleSiegeRegistrationGuardsmanTalkPlugIn(Func<Player, CastleSiegeContext?> contextResolver)
    {
        _contextResolver = contextResolver;
    }

    /// <inheritdoc/>
    public override short DefaultNpcNumber => GuardsmanNumber;

    /// <inheritdoc/>
    protected override async ValueTask PlayerTalksToConfiguredNpcAsync(Player player, RENVOLOR.GameLogic.NPC.NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        var context = _contextResolver(player);

        // The property pattern rejects a null context, a null configuration and a disabled one.
        // Returning here leaves the event unhandled, so the dialog is not opened.
        if (context?.Configuration is not { Enabled: true } || player.CurrentMap?.Definition.Number != context.Configuration.CastleSiegeMapDefinition?.Number)
        {
            return;
        }

        // Marking the event handled and leaving the dialog open must happen before the window
        // opens, so the controller window stays up after this talk.
        eventArgs.HasBeenHandled = true;
        eventArgs.LeavesDialogOpen = true;
        await player.InvokeViewPlugInAsync<IOpenNpcWindowPlugIn>(view => view.OpenNpcWindowAsync(NpcWindow.CastleSiegeControllerDialog)).ConfigureAwait(false);
    }
}
