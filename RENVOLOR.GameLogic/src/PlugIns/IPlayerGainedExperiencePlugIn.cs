namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which are executed after a player gained experience for a kill.
/// </summary>
[PlugInPoint("Player gained experience", "Plugins which are executed after a player gained experience for a kill.")]
[System.Runtime.InteropServices.GuidAttribute("D5A0F2F1-3C1E-4E60-9E8B-59A6EF8A0C21")]
public interface IPlayerGainedExperiencePlugIn
{
    /// <summary>
    /// Executed after the experience was assigned to the player.
    /// </summary>
    /// <param name="player">The player who gained the experience.</param>
    /// <param name="experience">The experience the player gained.</param>
    /// <param name="killedObject">The killed attackable.</param>
    /// <param name="isMasterExperience">The sign whether the experience is demon level experience.</param>
    ValueTask PlayerGainedExperienceAsync(Player player, int experience, IAttackable killedObject, bool isMasterExperience);
}
