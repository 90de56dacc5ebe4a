using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic.PlayerActions.Skills;

/// <summary>
/// "Dragon Roar" skill: the hit on the target hits every other attackable object within the range around it as well.
/// </summary>
[PlugIn]
[Display(Name = "Dragon Roar skill", Description = "Dragon Roar: hits the target and the objects around it.")]
[Guid("6D1C4E0B-3F7A-4E2B-A8C5-1B9D7E3F2A64")]
public class DragonRoarSkillPlugIn : IAreaSkillPlugIn
{
    /// <inheritdoc />
    public virtual short Key => 264;

    /// <summary>
    /// Gets the range around the target in which objects are hit as well.
    /// </summary>
    protected virtual short Range => 3;

    /// <inheritdoc />
    public async ValueTask AfterTargetGotAttackedAsync(IAttacker attacker, IAttackable target, SkillEntry skillEntry, Point targetAreaCenter, HitInfo? hitInfo)
    {
        if (hitInfo is not { } hit || attacker is not Player player || skillEntry.Skill is not { } skill || target.CurrentMap is not { } map)
        {
            return;
        }

        var others = map.GetAttackablesInRange(target.Position, this.Range)
            .Where(t => t != player && t != target && t is not Player && t.IsActive() && !t.IsAtSafezone() && t.CheckSkillTargetRestrictions(player, skill))
            .ToList();
        foreach (var other in others)
        {
            await other.ApplyHitAsync(player, hit, player.GameContext.PlugInManager).ConfigureAwait(false);
        }
    }
}
