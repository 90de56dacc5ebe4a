using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// Decides whether a player may attack at all, before the target of the attack is looked at.
/// </summary>
public static class AttackActionValidator
{
    /// <summary>
    /// Determines whether the player can't act, because it is stunned or frozen.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns><c>true</c> if the player can't act.</returns>
    public static bool IsIncapacitated(Player player) =>
        player.Attributes is { } attributes && (attributes[Stats.IsStunned] > 0 || attributes[Stats.IsFrozen] > 0);

    /// <summary>
    /// Determines whether the player can attack with the skill: it is alive, can act, is outside of the safezone, has
    /// the weapon or pet the skill needs (<see cref="Skills.SkillEquipmentValidator"/>) and the speed hack check doesn't
    /// reject the attack.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="skill">The skill.</param>
    /// <returns><c>true</c> if the player can attack.</returns>
    public static async ValueTask<bool> CanAttackAsync(Player player, Skill skill)
    {
        if (!player.IsAlive || IsIncapacitated(player) || player.IsAtSafezone() || !Skills.SkillEquipmentValidator.HasRequiredEquipment(player, skill))
        {
            return false;
        }

        if (player.GameContext.PlugInManager.GetPlugInPoint<ISpeedHackCheatCheckPlugIn>() is { } speedCheck)
        {
            var args = new SpeedHackCheckEventArgs();
            await speedCheck.AttackCheatCheckAsync(player, args).ConfigureAwait(false);
            if (args.Severity == SpeedHackViolationSeverity.Reject)
            {
                player.Logger.LogDebug("The attack of {Player} with {Skill} was rejected by the speed hack check.", player.Name, skill.Number);
                return false;
            }
        }

        if (player.GameContext.PlugInManager.GetPlugInPoint<IAttackSpeedCheckPlugIn>() is { } attackSpeedCheck)
        {
            var args = new SpeedHackCheckEventArgs();
            await attackSpeedCheck.AttackCheatCheckAsync(player, skill, args).ConfigureAwait(false);
            if (args.Severity == SpeedHackViolationSeverity.Reject)
            {
                player.Logger.LogDebug("The attack of {Player} with {Skill} was rejected by the attack speed check.", player.Name, skill.Number);
                return false;
            }
        }

        return true;
    }
}
