using System.ComponentModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Rules for entering warp gates.
/// </summary>
public static class WarpGateRules
{
    /// <summary>
    /// Whether warping <paramref name="player"/> through <paramref name="gate"/> has been
    /// refused by a <see cref="IWarpGateEnteringPlugIn"/>.
    /// </summary>
    public static async ValueTask<bool> RefuseAsync(Player player, ExitGate gate)
    {
        var points = player.GameContext.PlugInManager.GetPlugInPoint<IWarpGateEnteringPlugIn>();
        // Without a plug-in point, no plug-in can refuse the gate.
        if (points is null)
        {
            return false;
        }

        var args = new CancelEventArgs();
        await points.WarpGateEnteringAsync(player, gate, args).ConfigureAwait(false);
        // The gate is refused when Cancel is true once the plug-in point returns.
        return args.Cancel;
    }
}
