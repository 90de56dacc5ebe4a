using System.ComponentModel;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which can exempt the attacks and kills between two players from the player killer penalty and the self-defense.
/// </summary>
[PlugInPoint("Player kill penalty exemption", "Plugins which can exempt the attacks and kills between two players from the player killer penalty and the self-defense.")]
[System.Runtime.InteropServices.GuidAttribute("5E2B8C41-7D93-4A06-B1F8-3C6A9E0D4B72")]
public interface IPlayerKillPenaltyExemptionPlugIn
{
    /// <summary>
    /// Executed whenever an attack is evaluated and before a player kill is penalized.
    /// </summary>
    /// <param name="attacker">The player who attacks, or kills the defending player.</param>
    /// <param name="defender">The defending player.</param>
    /// <param name="eventArgs">The event arguments. When <see cref="CancelEventArgs.Cancel"/> is set to <c>true</c>,
    /// the attack, or the kill, between the attacker and the defender is exempt from the player killer penalty and the self-defense.</param>
    void CheckExemption(Player attacker, Player defender, PlayerKillPenaltyExemptionArgs eventArgs);
}
