using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// A plug-in of an area skill, which is called after a target got attacked by the skill of its key.
/// </summary>
[Guid("B0E5A4B2-6E61-4C0C-9B7C-2C3E7F1A5D90")]
[PlugInPoint("Area skill plugins", "Is called after a target got attacked by an area skill.")]
public interface IAreaSkillPlugIn : IStrategyPlugIn<short>
{
    /// <summary>
    /// Is called after a target got attacked by the area skill.
    /// </summary>
    /// <param name="attacker">The attacker.</param>
    /// <param name="target">The target.</param>
    /// <param name="skillEntry">The skill entry of the attacker.</param>
    /// <param name="targetAreaCenter">The center of the target area.</param>
    /// <param name="hitInfo">The hit, if the target was hit.</param>
    ValueTask AfterTargetGotAttackedAsync(IAttacker attacker, IAttackable target, SkillEntry skillEntry, Point targetAreaCenter, HitInfo? hitInfo);
}
