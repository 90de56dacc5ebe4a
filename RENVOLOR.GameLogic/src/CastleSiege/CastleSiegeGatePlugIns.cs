namespace RENVOLOR.GameLogic.CastleSiege;

using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.CastleSiege.NPC;
using RENVOLOR.GameLogic.CastleSiege.Actions;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;

/// <summary>
/// Plug-in for talking to the CS gate lever.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.CastleSiegeLeverTalkPlugIn_Name), Description = nameof(PlugInResources.CastleSiegeLeverTalkPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("92DC9090-A4B1-4431-BF12-280DCDB8877B")]
public sealed class CastleSiegeLeverTalkPlugIn : IPlayerTalkToNpcPlugIn
{
    /// <inheritdoc />
    public async ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        // Non-lever NPCs, and levers with no gate, are left unhandled for other plug-ins.
        if (npc is not CastleSiegeLever lever || lever.Gate is not { } gate)
        {
            return;
        }

        eventArgs.HasBeenHandled = true;
        eventArgs.LeavesDialogOpen = true;
        await CastleSiegeGateOperateAction.ShowInterfaceAsync(player, lever.GetLeverType(), gate.Id).ConfigureAwait(false);
    }
}

/// <summary>
/// Plug-in for talking to the CS siege machine.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.CastleSiegeMachineTalkPlugIn_Name), Description = nameof(PlugInResources.CastleSiegeMachineTalkPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("316BBCDB-1192-40CD-A159-7E8D1A25F449")]
public sealed class CastleSiegeMachineTalkPlugIn : IPlayerTalkToNpcPlugIn
{
    private readonly Func<Player, CastleSiegeContext?> _contextResolver;

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeMachineTalkPlugIn"/> class.
    /// </summary>
    public CastleSiegeMachineTalkPlugIn()
        : this(player => player.GetCastleSiegeContext())
    {
    }

    /// <summary>
    /// Lets the context lookup be supplied instead of the player extension.
    /// </summary>
    internal CastleSiegeMachineTalkPlugIn(Func<Player, CastleSiegeContext?> contextResolver)
    {
        this._contextResolver = contextResolver;
    }

    /// <inheritdoc />
    public async ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        if (npc is not CastleSiegeMachine machine)
        {
            return;
        }

        // Marked handled before any check, so every talk to a machine ends here and a refused one
        // still gets a denial interface.
        eventArgs.HasBeenHandled = true;

        var context = this._contextResolver(player);
        if (context?.Configuration is { Enabled: true }
            && context.CurrentState == RENVOLOR.DataModel.Configuration.CastleSiegeState.CastleSiegeInProgress
            && player.IsAlive
            && player.CurrentMap == machine.CurrentMap
            && player.IsInRange(machine.Position, CastleSiegeMachine.OperationRange))
        {
            // Operation availability check and proper registration of active operator.
            bool success = false;
            // One lock from the context guards the check and the assignment of the operator, so
            // two players can't both claim a free machine at once.
            await context.GetMachineLock().WaitAsync().ConfigureAwait(false);
            try
            {
                // Verify first that the machine is actually usable by this side.
                bool canBeUsed = machine.CanBeUsedBy(context.GetPlayerJoinSide(player));
                if (canBeUsed)
                {
                    // Verify if another player is already registered as the active operator.
                    Player? activeOperator = machine.Operator;
                    // A live operator on the machine's map keeps it against others. The same
                    // player talking again keeps it too. A dead operator, or one who left the map,
                    // loses it to the next valid player.
                    if (activeOperator is null || activeOperator == player || !activeOperator.IsAlive || activeOperator.CurrentMap != machine.CurrentMap)
                    {
                        // It is available because either unassigned, already this player, or the operator died or left the map.
                        machine.Operator = player;
                        success = true;
                    }
                }
            }
            finally
            {
                // Released in finally, so an exception can't leave the lock held and block every
                // later machine talk.
                context.GetMachineLock().Release();
            }

            // Shown after release, so the view send never holds the lock.
            await this.ShowMachineInterfaceAsync(player, machine, success).ConfigureAwait(false);
            if (!success)
            {
                return;
            }

            // The dialog stays open only when this player became the operator.
            eventArgs.LeavesDialogOpen = true;
            return;
        }

        // Deny if the siege is not running or the player is out of range.
        await this.ShowMachineInterfaceAsync(player, machine, false).ConfigureAwait(false);
    }

    private ValueTask ShowMachineInterfaceAsync(Player player, RENVOLOR.GameLogic.CastleSiege.NPC.CastleSiegeMachine machine, bool success)
    {
        return player.InvokeViewPlugInAsync<RENVOLOR.GameLogic.Views.CastleSiege.ICastleSiegeMachineInterfacePlugIn>(p =>
            p.ShowMachineInterfaceAsync(success, machine.MachineType, machine.Id));
    }
}
