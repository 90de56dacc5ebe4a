using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when an attackable object moved.
/// </summary>
[PlugInPoint("Attackable moved", "Plug-ins which are called when an attackable object moved.")]
[Guid("353DA055-FBCC-41D6-1FEA-6091E16355A2")]
public interface IAttackableMovedPlugIn
{
    /// <summary>
    /// Is called when an attackable object moved.
    /// </summary>
    /// <param name="attackable">The object which moved.</param>
    void AttackableMoved(IAttackable attackable);
}
