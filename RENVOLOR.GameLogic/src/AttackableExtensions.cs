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
    /// shield and the health damage the health, the plug-ins learn about the hit and, at zero health, the kill; a
    /// killed duelist counts for the other's score.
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
            (attacker as Player)?.CountPlayerKill(player);
            if (attacker is Player { CurrentMiniGame: { } miniGame } playerKiller)
            {
                await miniGame.CountKillAsync(playerKiller, player).ConfigureAwait(false);
            }

            if (attacker is Player killer && killer != player && player.DuelRoom is { } duel)
            {
                await duel.ScoreAsync(killer).ConfigureAwait(false);
            }

            _ = player.RespawnAfterDeathAsync();
        }

        return true;
    }

    /// <summary>
    /// Moves the target to a random walkable point within three steps around it, if it can move and there is one.
    /// </summary>
    /// <param name="target">The target.</param>
    /// <returns>The task.</returns>
    public static async ValueTask MoveRandomlyAsync(this IAttackable target)
    {
        Func<Pathfinding.Point, ValueTask>? move = target switch
        {
            IMovable movable => movable.MoveAsync,
            Player player => player.MoveAsync,
            _ => null,
        };
        if (move is null || target.CurrentMap?.Terrain is not { } terrain)
        {
            return;
        }

        var candidates = new List<Pathfinding.Point>();
        for (var x = target.Position.X - 3; x <= target.Position.X + 3; x++)
        {
            for (var y = target.Position.Y - 3; y <= target.Position.Y + 3; y++)
            {
                if (x is >= 0 and <= byte.MaxValue && y is >= 0 and <= byte.MaxValue && (x, y) != (target.Position.X, target.Position.Y) && terrain.WalkMap[x, y])
                {
                    candidates.Add(new Pathfinding.Point((byte)x, (byte)y));
                }
            }
        }

        if (candidates.Count > 0)
        {
            await move(candidates[Rand.NextInt(0, candidates.Count)]).ConfigureAwait(false);
        }
    }
}
