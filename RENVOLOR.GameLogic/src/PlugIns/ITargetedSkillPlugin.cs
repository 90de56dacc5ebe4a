using System.Runtime.InteropServices;
namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Is called when a target got attacked by a targeted skill.
/// </summary>
[GuidAttribute("744cd623-1811-46ee-abb2-2e9c016f0102")]
[PlugInPoint("Targeted skill plugins", "Is called when a target got attacked by a targeted skill.")]
public interface ITargetedSkillPlugin : IStrategyPlugIn<short>
{
    /// <summary>
    /// Executed when a target got attacked by a targeted skill.
    /// </summary>
    /// <param name="player">The player which used a targeted skill against the target.</param>
    /// <param name="target">The target of the player.</param>
    /// <param name="skillId">The number and <see cref="DataModel.Entities.Skill.SkillType"/> of the targeted skill as short.</param>
    ValueTask PerformSkillAsync(Player player, IAttackable target, ushort skillId);
}
