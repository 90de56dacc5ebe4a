using System.ComponentModel;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which can prevent a player from damaging another player.
/// </summary>
[PlugInPoint("Player attack restriction", "Plugins which can prevent a player from damaging another player.")]
[System.Runtime.InteropServices.GuidAttribute("9130ECFA-9916-4074-92DC-5AEA17BC4F1A")]
public interface IPlayerAttackRestrictionPlugIn
{
    /// <summary>
    /// Executed before a player physically attacks or damages another player.
    /// </summary>
    /// <param name="attacker">The player which attacks, or damages the defending player.</param>
    /// <param name="defender">The defending player.</param>
    /// <param name="eventArgs">The event arguments. When <see cref="CancelEventArgs.Cancel"/> is set to <c>true</c>,
    /// the attack is prevented. The attacker also receives a 'Too far' message.</param>
    void CheckAttack(Player attacker, Player defender, CancelEventArgs eventArgs);
}
