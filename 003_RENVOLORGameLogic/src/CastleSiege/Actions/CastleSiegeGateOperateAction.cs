using RENVOLOR.GameLogic.Views.CastleSiege;

namespace RENVOLOR.GameLogic.CastleSiege.Actions;

/// <summary>
/// Shows the interface of a gate to the player at its lever.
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
}
