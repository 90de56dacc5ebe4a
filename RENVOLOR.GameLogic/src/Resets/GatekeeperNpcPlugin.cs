/*
 * Marks talks with NPC number 408 as handled while keeping the dialog open, and does nothing else.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.Resets;

/// <summary>
/// NPC 408 — handles the talk and leaves the dialog open.
/// </summary>
[Guid("1B7BCA14-3124-4550-94B4-3FFCEE1FD55A")]
[PlugIn]
[Display(
    Name = nameof(Properties.PlugInResources.GatekeeperNpcPlugin_Name),
    Description = nameof(Properties.PlugInResources.GatekeeperNpcPlugin_Description),
    ResourceType = typeof(Properties.PlugInResources))]
public class GatekeeperNpcPlugin : NpcTalkPlugInBase
{
    internal const short NpcNumber = 408;

    public override short DefaultNpcNumber => NpcNumber;

    protected override ValueTask PlayerTalksToConfiguredNpcAsync(
        Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        // Both flags are set on the event arguments the caller passed in. No message is sent and
        // no state of the player is touched here.
        eventArgs.HasBeenHandled = true;
        eventArgs.LeavesDialogOpen = true;
        return ValueTask.CompletedTask;
    }
}
