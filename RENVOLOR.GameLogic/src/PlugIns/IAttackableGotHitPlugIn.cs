using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when an attackable object got hit.
/// </summary>
[PlugInPoint("Attackable got hit", "Plug-ins which are called when an attackable object got hit.")]
[Guid("E952C904-3AD7-EA48-220F-C97F07B4E295")]
public interface IAttackableGotHitPlugIn
{
    /// <summary>
    /// Is called when an attackable object got hit.
    /// </summary>
    /// <param name="attackable">The object which got hit.</param>
    /// <param name="attacker">The attacker.</param>
    /// <param name="hitInfo">The hit.</param>
    void AttackableGotHit(IAttackable attackable, IAttacker attacker, HitInfo hitInfo);
}
