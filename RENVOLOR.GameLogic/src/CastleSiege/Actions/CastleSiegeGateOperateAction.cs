using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CastleSiege.NPC;
using RENVOLOR.GameLogic.Views.CastleSiege;

namespace RENVOLOR.GameLogic.CastleSiege.Actions;

/// <summary>
/// Shows the interface of a gate to the player at its lever, and opens or closes the gate.
/// </summary>
public static class CastleSiegeGateOperateAction
{
    /// <summary>
    /// Shows the interface of the gate.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="leverType">The type of the lever.</param>
    /// <param name="gateId">The object id of the gate.</param>
    /// <returns>The task.</returns>
    public static ValueTask ShowInterfaceAsync(Player player, byte leverType, ushort gateId)
    {
        var gate = player.CurrentMap?.Objects.OfType<NPC.CastleSiegeGate>().FirstOrDefault(g => g.Id == gateId);
        return player.InvokeViewPlugInAsync<ICastleSiegeGateInterfacePlugIn>(view => view.ShowGateInterfaceAsync(leverType, gateId, gate?.IsOpen ?? false));
    }

    /// <summary>
    /// Opens or closes the gate of the lever which the player talked to, for a player of the defense (whose machine
    /// only the defense uses, too), and shows the gate's state; any other player is told the refusal.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="open"><c>true</c> to open the gate, <c>false</c> to close it.</param>
    /// <returns>The task.</returns>
    public static async ValueTask OperateAsync(Player player, bool open)
    {
        if (player.OpenedNpc is not CastleSiegeLever { Gate: { } gate } lever || lever.CurrentMap != player.CurrentMap)
        {
            return;
        }

        if (player.GetCastleSiegeContext() is not { Configuration.Enabled: true } context || context.GetPlayerJoinSide(player) != CastleSiegeJoinSide.Defense)
        {
            await player.ShowBlueMessageAsync("Only the defense operates the gate.").ConfigureAwait(false);
            return;
        }

        await (open ? gate.OpenAsync() : gate.CloseAsync()).ConfigureAwait(false);
        await ShowInterfaceAsync(player, lever.GetLeverType(), gate.Id).ConfigureAwait(false);
    }
}
