using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Applies hits to attackable objects.
/// </summary>
public static class AttackableExtensions
{
    /// <summary>
    /// Applies a hit to the target: an NPC receives it itself; of any other target the shield damage lowers the
    /// shield and the health damage the health, the plug-ins learn about the hit and, at zero health, the kill.
    /// </summary>
    /// <param name="target">The target.</param>
    /// <param name="attacker">The attacker.</param>
    /// <param name="hit">The hit.</param>
    /// <param name="plugInManager">The plug-in manager.</param>
    /// <returns><c>true</c> if the target received the hit.</returns>
    public static async ValueTask<bool> ApplyHitAsync(this IAttackable target, IAttacker attacker, HitInfo hit, PlugInManager? plugInManager)
    {
        if (target is AttackableNpcBase npc)
        {
            return await npc.ReceiveHitAsync(attacker, hit).ConfigureAwait(false);
        }

        if (!target.IsAlive)
        {
            return false;
        }

        var attributes = target.Attributes;
        attributes[Stats.CurrentShield] = Math.Max(0, attributes[Stats.CurrentShield] - hit.ShieldDamage);
        attributes[Stats.CurrentHealth] = Math.Max(0, attributes[Stats.CurrentHealth] - hit.HealthDamage);
        plugInManager?.GetPlugInPoint<IAttackableGotHitPlugIn>()?.AttackableGotHit(target, attacker, hit);
        if (attributes[Stats.CurrentHealth] <= 0 && plugInManager?.GetPlugInPoint<IAttackableGotKilledPlugIn>() is { } killed)
        {
            await killed.AttackableGotKilledAsync(target, attacker).ConfigureAwait(false);
        }

        if (target is Player player && attributes[Stats.CurrentHealth] <= 0)
        {
            _ = player.RespawnAfterDeathAsync();
        }

        return true;
    }
}
