using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which check the rate of a player's attacks.
/// </summary>
[PlugInPoint("Attack speed check", "Plug-ins which check the rate of a player's attacks.")]
[System.Runtime.InteropServices.GuidAttribute("5C3E9A17-2B84-4F6D-9E01-7A4D8C2B6F35")]
public interface IAttackSpeedCheckPlugIn
{
    /// <summary>
    /// Is called before an attack of the player is performed.
    /// </summary>
    /// <param name="player">The attacking player.</param>
    /// <param name="skill">The skill of the attack; <c>null</c> for an attack without skill.</param>
    /// <param name="eventArgs">The event args; a violation sets their severity.</param>
    ValueTask AttackCheatCheckAsync(Player player, Skill? skill, SpeedHackCheckEventArgs eventArgs);
}
